/*
 * Exchanges deletion records with the server. It reads the local deleted-object list and the
 * server's list since the given time, and submits the local list when it is not empty; an empty
 * list counts as submitted. Next it applies the server's deletions to the datamodel. The local
 * list is cleared only after the server's deletions were applied. The result is true only when
 * every step succeeds; any exception is logged and gives false.
 */
using System;
using System.Collections.Generic;

using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using Result = MyMicroBalance.MmbmSyncService.Result;

namespace MyMicroBalance.Function.Synchronize
{
  public class DeletedObjectsSynchronizer
  {
    private ExceptionHandler exceptionHandler;
    private Datamodel.Datamodel datamodel;
    private string username;
    private string password;
    private SyncWebserviceWrapper syncWebserviceWrapper;

    public DeletedObjectsSynchronizer(Datamodel.Datamodel datamodel, string username, string password, SyncWebserviceWrapper syncWebserviceWrapper)
    {
      exceptionHandler = ExceptionHandler.getInstance();

      this.datamodel = datamodel;
      this.username = username;
      this.password = password;
      this.syncWebserviceWrapper = syncWebserviceWrapper;
    }

    public bool syncDeletedObjects(DateTime sinceUTCtime)
    {
      bool success = false;
      try
      {
        bool syncSuccess = false;

        // Push current deletedObjectList
        List<DeletedObject> localDeletedObjectsList = datamodel.getDeletedObjectList();        
        // The server's list is fetched before the local list is submitted.
        List<DeletedObject> remoteDeletedObjectsList = syncWebserviceWrapper.getDeletedObjectsList(username, password, sinceUTCtime);
        // With no local deletions the submit call is skipped entirely and treated as success.
        if (localDeletedObjectsList.Count > 0)
        {
          Result submitResult = syncWebserviceWrapper.submitDeletedObjectsToServer(username, password, localDeletedObjectsList);

          if (submitResult.success)
          {
            syncSuccess = true;
          }
        }
        else
        {
          syncSuccess = true;
        }

        // Apply changes in local Datamodel and delete the DeletedObjectsList afterwards.
        if (syncSuccess)
        {
          // If applying the server's deletions fails, the reset is skipped and the local records
          // remain in the list.
          if (datamodel.processDeletedObjectList(remoteDeletedObjectsList, true))
          {
            success =  datamodel.resetDeletedObjectsList();
          }  
        }
      }
      catch (Exception ex)
      {
        success = false;
        this.exceptionHandler.logException("An error occured when syncDeletedObjects(): " + ex.ToString());
      }

      return success;
    }


    /// <summary>
    /// This method returns the number of all excluded entries that are actually Entry Entities
    /// </summary>
    /// <param name="deletedObjectsList">The list of all exlcluded entities</param>
    /// <returns>The number of all excluded entries that are actually Entry Entities</returns>
    private int getNumberOfEntryEntities(List<DeletedObject> deletedObjectsList)
    {
      int excludedEntries = 0;
      try
      {
        foreach (DeletedObject deletedObject in deletedObjectsList)
        {

          if (deletedObject.DatamodelObjectType.Equals(DatamodelObjectType.RegularEntry) ||
            deletedObject.DatamodelObjectType.Equals(DatamodelObjectType.SingleEntry))
          {
            excludedEntries++;
          }

        }
      }
      catch (Exception ex)
      {
        this.exceptionHandler.logException("An error occured when getNumberOfEntryEntities(): " + ex.ToString());
      }

      return excludedEntries;
    }

  }
}
