/*
 * Wraps the generated client for the synchronization web service so that callers get a Result, a
 * bool, a converted data-model object or null back, instead of communication exceptions. Most
 * methods build a fresh client for each call. They also assign the shared mmbmSyncService and
 * wsResult fields, so those fields hold only the most recent call's client and reply. Push and
 * pull calls repeat the request while the server reports failure or returns null. The get*Entities
 * calls turn the server's entity array into local SyncEntity objects bound to the datamodel, the
 * credentials and the main form. The reference-pair V2 calls open a typed channel to an address
 * derived from the client's configured endpoint. The diagnostic calls use caller-supplied timeouts
 * and a cancellation token that can abort the client mid-call.
 */
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.Error;
using MyMicroBalance.Function.IO.Config;
using MyMicroBalance.Function.Synchronize.ReferencePairs;
using MyMicroBalance.Log;
using MyMicroBalance.MmbmSyncService;
using MyMicroBalance.UserInterface.Main;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Result = MyMicroBalance.MmbmSyncService.Result;
using MyMicroBalance.Function.AiAgent;
using System.Windows.Forms;

namespace MyMicroBalance.Function.Synchronize
{


    /// <summary>
    /// Keeps the datamodel and main form only to pass them into the entities and data-model objects
    /// built from server replies; every remote call supplies its own credentials.
    /// </summary>
    public class SyncWebserviceWrapper : ISyncDiagnosticService
    {

        /// <summary>
        /// Shared singleton from ExceptionHandler.getInstance(), used to log exceptions that are
        /// turned into failure values.
        /// </summary>
        ExceptionHandler exceptionHandler;
        Datamodel.Datamodel datamodel;
        Form1 mainForm;
        /// <summary>
        /// Last Result produced by a wrapper method, either a server reply or a failure built
        /// locally. The pull methods also set it when the endpoint is missing, even though they
        /// return only the pulled object.
        /// </summary>
        Result wsResult;
        /// <summary>
        /// Client of the current legacy-style call; each such method replaces it on entry, so its
        /// value belongs to whichever call ran last.
        /// </summary>
        MyMicroBalanceSynchronizeClient mmbmSyncService;
        /// <summary>
        /// Text placed in Result.msg whenever a Result-returning method fails to reach the server
        /// or hits an unexpected exception.
        /// </summary>
        private string noConnectionDefaultMsg = "Es konnte keine Verbindung zum MyMicroBalance Server hergestellt werden. Bitte stellen Sie sicher, dass Ihr Computer eine aktive Verbindung zum Internet hat. Bitte prüfen Sie darüber hinaus ob möglicherweise eine Firewall den Zugriff von MyMicroBalance auf das Internet blockiert.";
        /// <summary>
        /// Retry loops increment the counter after each call and continue while counter &lt;=
        /// maxTrials. With 3, attempts 1, 2 and 3 may repeat and the loop stops after attempt 4, so
        /// a request is sent at most four times.
        /// </summary>
        private int maxTrials = 3;



        /// <summary>
        /// Reads one entry through the reference-pair endpoint. Any transport or client exception
        /// yields null; statuses reported by the server come back unchanged inside the result.
        /// </summary>
        public ReferenceEntryResult readReferenceEntryV2(string email, string password, string accountId, string entryId)
        {
            return CallReferencePairV2(service =>
                service.ReadReferenceEntryV2(email, password, accountId, entryId));
        }

        /// <summary>
        /// Returns one page of reference pairs. HasDuplicateRepairDeletionOrReference passes null
        /// for the first page and then each page's NextCursor; null means the request itself
        /// failed.
        /// </summary>
        public ReferencePairPage listReferencePairsV2(string email, string password, string afterEntryId)
        {
            return CallReferencePairV2(service =>
                service.ListReferencePairsV2(email, password, afterEntryId));
        }

        /// <summary>
        /// Queries the reference mode for the account; null if the channel call throws.
        /// </summary>
        public ReferenceModeResult getReferenceModeV2(string email, string password)
        {
            return CallReferencePairV2(service =>
                service.GetReferenceModeV2(email, password));
        }

        /// <summary>
        /// Sends a mode request to the server and returns its answer, or null when the call fails
        /// before a reply arrives.
        /// </summary>
        public ReferenceModeResult resolveReferenceModeV2(string email, string password,
            ReferenceModeRequest request)
        {
            return CallReferencePairV2(service =>
                service.ResolveReferenceModeV2(email, password, request));
        }

        /// <summary>
        /// Reads the pair identified by key; a null return means transport failure, not a missing
        /// pair, which the server would report in the result.
        /// </summary>
        public ReferencePairResult readReferencePairV2(string email, string password,
            ReferencePairKey key)
        {
            return CallReferencePairV2(service =>
                service.ReadReferencePairV2(email, password, key));
        }

        /// <summary>
        /// Pushes a referenced-entry pair request; like the other V2 wrappers it never throws
        /// except for thread aborts, returning null instead.
        /// </summary>
        public ReferencePairResult syncReferencedEntryPairV2(string email, string password,
            ReferencePairRequest request)
        {
            return CallReferencePairV2(service =>
                service.SyncReferencedEntryPairV2(email, password, request));
        }

        /// <summary>
        /// Derives the V2 address from the sync endpoint, keeping scheme, host, port and query.
        /// Example: path "/Sync/Service.svc/soap/" is trimmed to "/Sync/Service.svc/soap". ".svc/"
        /// is found at index 13, so the path is cut to its first 17 characters,
        /// "/Sync/Service.svc". The result is "/Sync/Service.svc/reference-pairs-v2". A path
        /// without ".svc/", such as "/api/sync/", gives "/api/sync/reference-pairs-v2".
        /// </summary>
        private static Uri GetReferencePairAddress(Uri syncAddress)
        {
            var builder = new UriBuilder(syncAddress);
            // Trimming the trailing slash avoids a double slash before the suffix. It also means a
            // path ending exactly in ".svc/" becomes ".svc", no longer matches below, and is kept
            // whole.
            var normalized = builder.Path.TrimEnd('/');
            // IndexOf finds the first ".svc/" ignoring case, so anything after the first service
            // segment is dropped.
            var servicePath = normalized.IndexOf(".svc/", StringComparison.OrdinalIgnoreCase);
            if (servicePath >= 0)
            {
                // Keeps everything up to and including ".svc", discarding the operation-specific
                // subpath of the sync endpoint.
                normalized = normalized.Substring(0, servicePath + ".svc".Length);
            }

            builder.Path = normalized + "/reference-pairs-v2";
            return builder.Uri;
        }

        /// <summary>
        /// Runs one V2 operation on a short-lived channel. A regular sync client is created only to
        /// borrow its configured binding and address. A ChannelFactory for
        /// IReferencePairSyncServiceV2 is opened with that binding at the derived address, and the
        /// delegate runs against the proxy. Except for ThreadAbortException, every exception is
        /// traced by type name only and turned into null. T is limited to reference types so null
        /// can stand for failure. The factory, channel and sync client are torn down in finally on
        /// every path.
        /// </summary>
        private T CallReferencePairV2<T>(
            Func<IReferencePairSyncServiceV2, T> call) where T : class
        {
            ChannelFactory<IReferencePairSyncServiceV2> factory = null;
            IClientChannel channel = null;
            MyMicroBalanceSynchronizeClient syncClient = null;

            try
            {
                // The sync client makes no call here; only its endpoint binding and address are
                // read.
                syncClient = CreateClient();
                var syncAddress = syncClient.Endpoint.Address.Uri;
                var address = GetReferencePairAddress(syncAddress);

                factory = new ChannelFactory<IReferencePairSyncServiceV2>(
                    syncClient.Endpoint.Binding,
                    new EndpointAddress(address)
                );
                // The proxy returned by CreateChannel also implements IClientChannel, which is
                // what allows the cast and the timeout setting below.
                var proxy = factory.CreateChannel();
                channel = (IClientChannel)proxy;
                // Two minutes per V2 operation, shorter than the ten minutes CreateClient gives
                // regular sync calls.
                channel.OperationTimeout = TimeSpan.FromMinutes(2);

                var result = call(proxy);
                // Closing the channel and then the factory in this order ends the session
                // gracefully. If either Close throws, the generic catch returns null and finally
                // aborts whatever did not reach Closed.
                channel.Close();
                factory.Close();
                return result;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Only the exception type name is written to the trace, not its message or stack.
                System.Diagnostics.Trace.TraceError(
                    "Reference pair request failed: {0}",
                    e.GetType().Name
                );
                return null;
            }
            finally
            {
                // After a successful Close the state is Closed and Abort is skipped; on any
                // failure path Abort tears the channel down without waiting for the server.
                if (channel != null && channel.State != CommunicationState.Closed)
                {
                    channel.Abort();
                }

                if (factory != null && factory.State != CommunicationState.Closed)
                {
                    factory.Abort();
                }

                // The borrowed sync client is aborted on every path, success included, since it
                // was never used for a call.
                if (syncClient != null)
                {
                    syncClient.Abort();
                }
            }
        }


        /// <summary>
        /// Returns true if any deleted object's Id is in ids or accounts, or any reference pair
        /// names an id from ids as its first or second entry. Returns false only after every
        /// reference page was read without a hit. Missing deletion data, a failed or unsuccessful
        /// page, or a broken cursor chain throw InvalidOperationException, so "unknown" is never
        /// reported as false. Exceptions from GetDeletedObjects itself propagate. The client is
        /// aborted in finally either way.
        /// </summary>
        internal bool HasDuplicateRepairDeletionOrReference(string username, string password,
            ISet<string> ids, ISet<string> accounts)
        {
            var client = CreateClient();
            try
            {
                // Passes ConstantSettings.NonSyncStandardDateTime as the since value rather than a
                // last-sync time.
                var deleted = client.GetDeletedObjects(username, password,
                    ConstantSettings.NonSyncStandardDateTime);
                if (deleted == null)
                {
                    throw new InvalidOperationException(
                        "Deletion evidence unavailable.");
                }

                // A deleted object's Id is matched against both sets; lookups use whatever
                // comparer the caller's sets were built with.
                if (deleted.Any(d => ids.Contains(d.Id) || accounts.Contains(d.Id)))
                {
                    return true;
                }

                string cursor = null;
                // Cursor history for loop detection. Case is ignored, so two cursors that differ
                // only in letter case count as a repeat.
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                do
                {
                    // listReferencePairsV2 swallows transport errors and returns null, which is
                    // why null is treated the same as a non-success status here.
                    var page = listReferencePairsV2(username, password, cursor);
                    if (page == null || page.Status != ReferencePairStatus.Success ||
                        page.Keys == null)
                    {
                        throw new InvalidOperationException(
                            "Reference evidence unavailable.");
                    }

                    // Only ids is checked against pairs; account ids are tested against deletions
                    // alone.
                    if (page.Keys.Any(k =>
                        ids.Contains(k.FirstEntryId) || ids.Contains(k.SecondEntryId)))
                    {
                        return true;
                    }

                    cursor = page.NextCursor;
                    // Stops on a repeated cursor or when more than 4000 distinct cursors have been
                    // seen. The first page is fetched with a null cursor and each later page adds
                    // one cursor. The 4001st distinct cursor makes Count 4001 and throws, so at
                    // most 4001 pages are read.
                    if (!string.IsNullOrEmpty(cursor) &&
                        (!seen.Add(cursor) || seen.Count > 4000))
                    {
                        throw new InvalidOperationException(
                            "Incomplete reference evidence.");
                    }
                }
                while (!string.IsNullOrEmpty(cursor));
                // Reached only when a page returns a null or empty NextCursor and no match was
                // found on any page.
                return false;
            }
            finally
            {
                // The client is aborted rather than closed on all paths, including the early true
                // returns.
                client.Abort();
            }
        }

        /// <summary>
        /// Takes the singleton exception handler once; datamodel and mainForm are kept for building
        /// local entities from server data.
        /// </summary>
        public SyncWebserviceWrapper(Datamodel.Datamodel datamodel, Form1 mainForm)
        {
            this.exceptionHandler = ExceptionHandler.getInstance();
            this.mainForm = mainForm;
            this.datamodel = datamodel;
        }

        /// <summary>
        /// Builds a client from the default endpoint configuration with a ten-minute operation
        /// timeout. Methods that construct MyMicroBalanceSynchronizeClient directly keep the
        /// timeout from configuration instead.
        /// </summary>
        private MyMicroBalanceSynchronizeClient CreateClient()
        {
            var client = new MyMicroBalanceSynchronizeClient();
            client.InnerChannel.OperationTimeout = TimeSpan.FromMinutes(10);
            return client;
        }

        /// <summary>
        /// True only when the server returns a non-null Result whose success flag is set. Other
        /// exceptions are logged and give false; a thread abort is rethrown.
        /// </summary>
        public bool recalculateAccountBalances(string username, string password, string accountId)
        {
            MyMicroBalanceSynchronizeClient client = null;
            try
            {
                client = CreateClient();
                Result result = client.RecalculateAccountBalances(username, password, accountId);
                client.Close();
                return result != null && result.success;
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when recalculateAccountBalances(): " + e.ToString());
                return false;
            }
            finally
            {
                // A closed client is left alone; otherwise, for example after an exception, the
                // client is aborted.
                if (client != null && client.State != CommunicationState.Closed) client.Abort();
            }
        }

        /// <summary>
        /// Sends a sync warning on a best-effort basis: every exception except a thread abort is
        /// swallowed, and so are any from the cleanup, so the caller never learns whether the
        /// warning arrived.
        /// </summary>
        internal void logSyncWarning(string username, string password, string code, string message)
        {
            MyMicroBalanceSynchronizeClient client = null;
            try
            {
                client = CreateClient();
                // Overrides CreateClient's ten minutes with five seconds, so an unreachable server
                // delays the caller only briefly.
                client.InnerChannel.OperationTimeout = TimeSpan.FromSeconds(5);
                client.LogSyncError(username, password, code, message);
                client.Close();
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (Exception)
            {
            }
            finally
            {
                // Abort itself is wrapped so that cleanup cannot throw out of this method.
                try
                {
                    if (client != null && client.State != CommunicationState.Closed) client.Abort();
                }
                catch { }
            }
        }

        /// <summary>
        /// Forwards the credentials, license key and version to CheckUser and returns the server's
        /// Result as is, which may be null if the server returns null. An unreachable endpoint and
        /// any other exception both become a failed Result carrying the default connection message;
        /// only the latter is logged. On ThreadAbortException the client is closed and the runtime
        /// re-raises the abort after the catch block.
        /// </summary>
        public Result checkUser(String username, String password, String licensekey, int version)
        {
            // Starts from an empty Result so wsResult is never left holding a previous call's
            // reply.
            wsResult = new Result();

            try
            {
                mmbmSyncService = new MyMicroBalanceSynchronizeClient();

                wsResult = mmbmSyncService.CheckUser(username, password, licensekey, version);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException(e.ToString());
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }

                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }


            return wsResult;
        }

        /// <summary>
        /// Asks the server to send a test key to the given email in the given language. Failure
        /// handling matches checkUser: connection problems and unexpected exceptions both produce
        /// success=false with the default message.
        /// </summary>
        public Result sendTestkey(String email, String lang)
        {
            wsResult = new Result();

            try
            {
                mmbmSyncService = new MyMicroBalanceSynchronizeClient();

                wsResult = mmbmSyncService.SendTestkey(email, lang);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException(e.ToString());
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }

                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }


            return wsResult;
        }

        /*** General ***/
        public Result getLastUpdateDateTime(String username, String password)
        {
            // Returns the server's last-update Result. Unlike checkUser, unexpected exceptions
            // here are not logged; they only produce success=false and the default connection
            // message.
            wsResult = new Result();

            try
            {
                mmbmSyncService = new MyMicroBalanceSynchronizeClient();

                wsResult = mmbmSyncService.LastUpdate(username, password);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                // With the client closed here, the runtime re-raises the thread abort once this
                // block ends, so the return below is not reached on this path.
                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        public Result setLastUpdateDateTime(String username, String password, DateTime lastSync)
        {
            // Stores lastSync on the server through SetSyncDateTime. Failure handling is the same
            // as getLastUpdateDateTime: a failed Result with the default message and no log entry.
            wsResult = new Result();

            try
            {
                mmbmSyncService = new MyMicroBalanceSynchronizeClient();

                wsResult = mmbmSyncService.SetSyncDateTime(username, password, lastSync);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }


        /***  PROPERTIES ***/
        public Result getPropertyEntities(String username, String password)
        {
            // Builds one local PropertyEntity per server entity and returns them as a
            // List<SyncEntity> in resultobject. Every element is cast to the service
            // PropertyEntity, so an element of another type throws InvalidCastException. A null
            // array fails the same way in foreach, and either case turns the whole call into a
            // failed Result with no partial list.
            List<SyncEntity> entities = new List<SyncEntity>();
            wsResult = new Result();

            try
            {
                mmbmSyncService = new MyMicroBalanceSynchronizeClient();


                MyMicroBalance.MmbmSyncService.SyncEntity[] syncEntities = mmbmSyncService.GetPropertyEntities(username, password);
                foreach (var syncE in syncEntities)
                {
                    MyMicroBalance.MmbmSyncService.PropertyEntity prop = (MyMicroBalance.MmbmSyncService.PropertyEntity)syncE;
                    // propertyKind is converted between the service enum and
                    // Datamodel.PropertyKind by numeric value, so both enums must keep the same
                    // numbering.
                    entities.Add(new PropertyEntity(prop.Id, syncE.Date, prop.Fingerprint, prop.Name, SyncOriginType.Remote, datamodel, username, password, (Datamodel.PropertyKind)prop.propertyKind, mainForm));
                }

                // Success is set only after every element converted; an empty server array yields
                // success with an empty list.
                wsResult.success = true;
                wsResult.resultobject = entities;

                mmbmSyncService.Close();

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                // This path aborts the client rather than closing it, so a faulted channel is not
                // asked for a graceful close.
                mmbmSyncService.Abort();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /// <summary>
        /// Converts p by its exact runtime type into the matching service property and pushes it,
        /// retrying while the reply reports failure. GetType() equality means subclasses of these
        /// three types match none of the branches; prop then stays null and is passed to
        /// PushProperty as is. Returns the last reply's success flag, or false after any exception.
        /// </summary>
        public bool pushProperty(String username, String password, Datamodel.Property p)
        {
            bool bIsSuccess = false;
            wsResult = new Result();
            // Created outside the try, so an exception from the client constructor propagates to
            // the caller.
            mmbmSyncService = new MyMicroBalanceSynchronizeClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Property prop = null;

                if (p.GetType() == typeof(Datamodel.SimpleProperty))
                {
                    Datamodel.SimpleProperty simpleprop = (Datamodel.SimpleProperty)p;
                    prop = new MyMicroBalance.MmbmSyncService.SimpleProperty(simpleprop);
                }
                else if (p.GetType() == typeof(Datamodel.MathProperty))
                {
                    Datamodel.MathProperty mathprop = (Datamodel.MathProperty)p;
                    prop = new MyMicroBalance.MmbmSyncService.MathProperty(mathprop);
                }
                else if (p.GetType() == typeof(Datamodel.AmountProperty))
                {
                    Datamodel.AmountProperty amountprop = (Datamodel.AmountProperty)p;
                    prop = new MyMicroBalance.MmbmSyncService.AmountProperty(amountprop);
                }
                // Up to four PushProperty calls (see maxTrials). A null Result makes
                // wsResult.success throw NullReferenceException, which the generic catch logs
                // before false is returned.
                int trialCounter = 0;
                do
                {
                    wsResult = mmbmSyncService.PushProperty(username, password, prop);
                    trialCounter = trialCounter + 1;
                } while (!wsResult.success && trialCounter <= maxTrials);

                bIsSuccess = wsResult.success;

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pushProperty():" + e.ToString());

                bIsSuccess = false;
            }
            finally
            {
                // Close is never called in this method, so on every path, success included, the
                // client is aborted here.
                if (mmbmSyncService.State != CommunicationState.Closed) mmbmSyncService.Abort();
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Pulls one property by id, retrying while the server returns null, up to four calls. The
        /// service object is converted to the data-model type by exact runtime type, using the
        /// datamodel for the conversion. Null is returned when the last pull is still null
        /// (logged), when the type matches none of the three branches, or on any exception.
        /// </summary>
        public Datamodel.Property pullProperty(String username, String password, String id)
        {
            Datamodel.Property dataProp = null;

            mmbmSyncService = new MyMicroBalanceSynchronizeClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Property prop = null;

                int trialCounter = 0;
                do
                {
                    prop = mmbmSyncService.PullProperty(username, password, id);
                    trialCounter = trialCounter + 1;
                } while (prop == null && trialCounter <= maxTrials);

                if (prop == null)
                {
                    // Routed into the generic catch below, so a persistent null is logged and the
                    // method still returns null.
                    throw new Exception("Pulled Property == null!");
                }

                if (prop.GetType() == typeof(MyMicroBalance.MmbmSyncService.SimpleProperty))
                {
                    MyMicroBalance.MmbmSyncService.SimpleProperty wcfProp = (MyMicroBalance.MmbmSyncService.SimpleProperty)prop;
                    dataProp = wcfProp.generateDatamodelSimpleProperty(datamodel);
                }
                else if (prop.GetType() == typeof(MyMicroBalance.MmbmSyncService.MathProperty))
                {
                    MyMicroBalance.MmbmSyncService.MathProperty wcfMathProp = (MyMicroBalance.MmbmSyncService.MathProperty)prop;
                    dataProp = wcfMathProp.generateDatamodelMathProperty(datamodel);
                }
                else if (prop.GetType() == typeof(MyMicroBalance.MmbmSyncService.AmountProperty))
                {
                    MyMicroBalance.MmbmSyncService.AmountProperty wcfAmountProp = (MyMicroBalance.MmbmSyncService.AmountProperty)prop;
                    dataProp = wcfAmountProp.generateDatamodelAmountProperty(datamodel);
                }
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pullProperty():" + e.ToString());
            }

            return dataProp;
        }




        /*** SETTINGS ***/
        public Result getSettingsEntities(String username, String password, DateTime lastSync)
        {
            // Forwards lastSync to the server and wraps each returned SettingsEntity as a local
            // entity. A wrong element type or null array makes the whole call a failure with the
            // default message, as for properties.
            List<SyncEntity> entities = new List<SyncEntity>();
            wsResult = new Result();

            try
            {
                mmbmSyncService = new MyMicroBalanceSynchronizeClient();


                MyMicroBalance.MmbmSyncService.SyncEntity[] syncEntities = mmbmSyncService.GetSettingsEntities(username, password, lastSync);
                foreach (var syncE in syncEntities)
                {
                    MyMicroBalance.MmbmSyncService.SettingsEntity setProp = (MyMicroBalance.MmbmSyncService.SettingsEntity)syncE;
                    entities.Add(new SettingsEntity(setProp.Id, setProp.Date, setProp.Fingerprint, setProp.Name, SyncOriginType.Remote, datamodel, username, password, mainForm));
                }

                wsResult.success = true;
                wsResult.resultobject = entities;

                mmbmSyncService.Close();

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /// <summary>
        /// Pushes one setting, retrying while the reply reports failure, at most four times. The
        /// service Setting is rebuilt from the data-model setting on each attempt. The client is
        /// aborted in finally on every path.
        /// </summary>
        public bool pushSetting(String username, String password, Datamodel.Setting setting)
        {
            bool bIsSuccess = false;
            wsResult = new Result();
            mmbmSyncService = new MyMicroBalanceSynchronizeClient();

            try
            {
                int trialCounter = 0;
                do
                {
                    MyMicroBalance.MmbmSyncService.Setting set = new MyMicroBalance.MmbmSyncService.Setting(setting);

                    wsResult = mmbmSyncService.PushSetting(username, password, set);
                    trialCounter = trialCounter + 1;
                } while (!wsResult.success && trialCounter <= maxTrials);

                bIsSuccess = wsResult.success;

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pushSetting():" + e.ToString());

                bIsSuccess = false;
            }
            finally
            {
                if (mmbmSyncService.State != CommunicationState.Closed) mmbmSyncService.Abort();
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Pulls a setting by parameter name with up to four attempts while null is returned. It
        /// converts with generateDatamodelSetting, which, unlike the other pulls, takes no
        /// datamodel. Any failure gives null.
        /// </summary>
        public Datamodel.Setting pullSetting(String username, String password, String paramName)
        {
            Datamodel.Setting dataSetting = null;

            mmbmSyncService = new MyMicroBalanceSynchronizeClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Setting setting = null;

                int trialCounter = 0;
                do
                {
                    setting = mmbmSyncService.PullSetting(username, password, paramName);
                    trialCounter = trialCounter + 1;
                } while (setting == null && trialCounter <= maxTrials);

                if (setting == null)
                {
                    throw new Exception("Pulled Setting == null!");
                }

                dataSetting = setting.generateDatamodelSetting();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pullSetting():" + e.ToString());
            }

            return dataSetting;
        }



        /*** ACCOUNTS ***/
        public Result getAccountEntities(String username, String password)
        {
            // Accepts the server's account list only if every account's AccountUserName equals
            // username after trimming and lower-casing. For example "User1 " and "user1" match. A
            // single mismatch logs, throws and lands in the generic catch, so the caller gets a
            // failed Result with the default connection message and none of the accounts.
            List<SyncEntity> entities = new List<SyncEntity>();
            wsResult = new Result();

            try
            {
                // CreateClient applies the ten-minute timeout, unlike the property and settings
                // calls above.
                mmbmSyncService = CreateClient();


                MyMicroBalance.MmbmSyncService.SyncEntity[] syncEntities = mmbmSyncService.GetAccountEntities(username, password);
                foreach (var syncE in syncEntities)
                {
                    MyMicroBalance.MmbmSyncService.AccountEntity accProp = (MyMicroBalance.MmbmSyncService.AccountEntity)syncE;
                    if (username.Trim().ToLower().Equals(accProp.AccountUserName.Trim().ToLower()))
                    {
                        entities.Add(new AccountEntity(accProp.Id, accProp.Date, accProp.Fingerprint, accProp.Name, accProp.AccountUserName, SyncOriginType.Remote, datamodel, username, password, mainForm));
                    }
                    else
                    {
                        exceptionHandler.logException("Invalid Account Data in getAccountEntities()!");
                        throw new Exception("Invalid Account Data in getAccountEntities()!");
                    }
                }

                wsResult.success = true;
                wsResult.resultobject = entities;

                mmbmSyncService.Close();

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }


        public Result getBalanceEntities(String username, String password)
        {
            // Wraps each server BalanceEntity as a local BalanceEntity; the cast and null-array
            // behaviour match the other get*Entities methods.
            List<SyncEntity> entities = new List<SyncEntity>();
            wsResult = new Result();

            try
            {
                mmbmSyncService = CreateClient();


                MyMicroBalance.MmbmSyncService.SyncEntity[] syncEntities = mmbmSyncService.GetBalanceEntities(username, password);
                foreach (var syncE in syncEntities)
                {
                    var prop = (MyMicroBalance.MmbmSyncService.BalanceEntity)syncE;
                    entities.Add(new BalanceEntity(prop.Id, prop.Date, prop.Fingerprint, prop.Name, SyncOriginType.Remote, datamodel, username, password, mainForm));
                }

                wsResult.success = true;
                wsResult.resultobject = entities;

                mmbmSyncService.Close();

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /// <summary>
        /// Pushes one account, rebuilding the service Account on each attempt, up to four calls
        /// while the reply fails. precalculateAllMonthlyBalances is forwarded unchanged. After the
        /// last failure, a non-empty server message is shown in a modal error box before false is
        /// returned.
        /// </summary>
        public bool pushAccount(String username, String password, Datamodel.Account a, bool precalculateAllMonthlyBalances)
        {
            bool bIsSuccess = false;
            wsResult = new Result();
            mmbmSyncService = CreateClient();

            try
            {
                int trialCounter = 0;
                do
                {
                    MyMicroBalance.MmbmSyncService.Account account = new MyMicroBalance.MmbmSyncService.Account(a);
                    wsResult = mmbmSyncService.PushAccount(username, password, account, precalculateAllMonthlyBalances);
                    trialCounter = trialCounter + 1;
                } while (!wsResult.success && trialCounter <= maxTrials);

                bIsSuccess = wsResult.success;
                // The comparison is with "" only, so a null msg also passes and MessageBox.Show is
                // then called with null text.
                if (!wsResult.success && wsResult.msg != "")
                {
                    System.Windows.Forms.MessageBox.Show(wsResult.msg, "Achtung", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pushAccount():" + e.ToString());

                bIsSuccess = false;
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Pulls an account by id, retrying while null up to four times, and converts it with the
        /// datamodel. A still-null reply is thrown, logged and turned into a null return.
        /// </summary>
        public Datamodel.Account pullAccount(String username, String password, String id)
        {
            Datamodel.Account dataACC = null;

            mmbmSyncService = CreateClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Account acc = null;

                int trialCounter = 0;
                do
                {
                    acc = mmbmSyncService.PullAccount(username, password, id);
                    trialCounter = trialCounter + 1;
                } while (acc == null && trialCounter <= maxTrials);

                if (acc == null)
                {
                    throw new Exception("Pulled Account == null!");
                }

                dataACC = acc.generateDatamodelAccount(datamodel);

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pullAccount():" + e.ToString());
            }

            return dataACC;
        }

        /// <summary>
        /// Asks the server to recalculate balances of one account between two dates, retrying while
        /// the reply fails, up to four calls. The server call takes the dates before accountId, in
        /// a different order from this method's parameters. Returns the last success flag;
        /// exceptions leave it false, or at the value set by the last completed attempt.
        /// </summary>
        public bool recalculateBalancesInAccountByDateRange(string username, string password, string accountId, DateTime startDateTime, DateTime endDateTime)
        {
            bool bIsSuccess = false;
            mmbmSyncService = CreateClient();

            try
            {
                // Written only when ConstantSettings.logging is on; ToLongDateString drops the
                // time of day from both bounds.
                if (ConstantSettings.logging) WeltatroLogManager.getInstance().log(WeltatroLogLevels.Debug, this.GetType().Name.ToString(), "recalculateBalancesInAccountByDateRange() " + accountId + " startDateTime " + startDateTime.ToLongDateString() + " endDateTime " + endDateTime.ToLongDateString());

                int trialCounter = 0;
                do
                {
                    wsResult = mmbmSyncService.RecalculateBalancesInAccountByDateRange(username, password, startDateTime, endDateTime, accountId);
                    bIsSuccess = wsResult.success;

                    trialCounter = trialCounter + 1;
                } while (!bIsSuccess && trialCounter <= maxTrials);


            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pullAccount():" + e.ToString());
            }

            return bIsSuccess;
        }

        /*** CATEGORIES ***/
        public Result getCategoryEntities(String username, String password, String inAccountId)
        {
            // Lists the categories of one account. Each local CategoryEntity keeps the InAccountId
            // reported by the server rather than the requested inAccountId.
            List<SyncEntity> entities = new List<SyncEntity>();
            wsResult = new Result();

            try
            {
                mmbmSyncService = CreateClient();


                MyMicroBalance.MmbmSyncService.SyncEntity[] syncEntities = mmbmSyncService.GetCategoryEntities(username, password, inAccountId);
                foreach (var syncE in syncEntities)
                {
                    MyMicroBalance.MmbmSyncService.CategoryEntity catProp = (MyMicroBalance.MmbmSyncService.CategoryEntity)syncE;
                    entities.Add(new CategoryEntity(catProp.Id, catProp.Date, catProp.Fingerprint, catProp.Name, catProp.InAccountId, SyncOriginType.Remote, datamodel, username, password, mainForm));
                }

                wsResult.success = true;
                wsResult.resultobject = entities;

                mmbmSyncService.Close();

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /// <summary>
        /// Pushes one category with up to four attempts while the reply fails. The account id sent
        /// with it is read from the category's own AccountId on every attempt, not passed in. The
        /// client is aborted in finally.
        /// </summary>
        public bool pushCategory(String username, String password, Datamodel.Category c)
        {
            bool bIsSuccess = false;
            wsResult = new Result();
            mmbmSyncService = CreateClient();

            try
            {
                int trialCounter = 0;
                do
                {
                    MyMicroBalance.MmbmSyncService.Category cat = new MyMicroBalance.MmbmSyncService.Category(c);
                    String accId = c.AccountId;

                    wsResult = mmbmSyncService.PushCategory(username, password, cat, accId);
                    trialCounter = trialCounter + 1;

                } while (!wsResult.success && trialCounter <= maxTrials);

                bIsSuccess = wsResult.success;

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pushCategory():" + e.ToString());

                bIsSuccess = false;
            }
            finally
            {
                if (mmbmSyncService.State != CommunicationState.Closed) mmbmSyncService.Abort();
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Pulls a category by id within an account, retrying while null up to four times, and
        /// converts it with the datamodel; any failure returns null.
        /// </summary>
        public Datamodel.Category pullCategory(String username, String password, String catId, String inAccountId)
        {
            Datamodel.Category dataCat = null;

            mmbmSyncService = CreateClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Category cat = null;

                int trialCounter = 0;
                do
                {
                    cat = mmbmSyncService.PullCategory(username, password, catId, inAccountId);
                    trialCounter = trialCounter + 1;
                } while (cat == null && trialCounter <= maxTrials);

                if (cat == null)
                {
                    throw new Exception("Pulled Category == null!");
                }

                dataCat = cat.generateDatamodelCategory(datamodel);

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when pullCategory():" + e.ToString());
            }

            return dataCat;
        }




        /*** ENTRIES ***/
        public Result getEntryEntities(String username, String password, String inAccountId, DateTime lastSyncDateTime)
        {
            // Lists entries of one account, forwarding lastSyncDateTime to the server. Each local
            // EntryEntity takes its InAccountId from the server reply. A generic failure aborts
            // the client and returns the default failure Result.
            List<SyncEntity> entities = new List<SyncEntity>();
            wsResult = new Result();

            try
            {
                mmbmSyncService = CreateClient();


                MyMicroBalance.MmbmSyncService.SyncEntity[] syncEntities = mmbmSyncService.GetEntryEntities(username, password, inAccountId, lastSyncDateTime);
                foreach (var syncE in syncEntities)
                {
                    MyMicroBalance.MmbmSyncService.EntryEntity entryProp = (MyMicroBalance.MmbmSyncService.EntryEntity)syncE;
                    entities.Add(new EntryEntity(entryProp.Id, entryProp.Date, entryProp.Fingerprint, entryProp.Name, entryProp.InAccountId, SyncOriginType.Remote, datamodel, username, password, mainForm));
                }

                wsResult.success = true;
                wsResult.resultobject = entities;

                mmbmSyncService.Close();

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception)
            {
                mmbmSyncService.Abort();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /// <summary>
        /// Pushes one entry with up to four attempts while the reply fails. Each attempt converts
        /// it again from its exact runtime type, SingleEntry or RegularEntry, using the datamodel's
        /// property dictionary. Any other type leaves entry null, and null is then sent. Timeouts
        /// and other exceptions abort the client and give false; finally aborts again if the client
        /// is still open.
        /// </summary>
        public bool pushEntry(String username, String password, Datamodel.Entry e, String inAccountId, bool precalculateMonthlyBalance)
        {
            bool bIsSuccess = false;
            wsResult = new Result();
            mmbmSyncService = CreateClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Entry entry = null;

                int trialCounter = 0;
                do
                {
                    if (e.GetType() == typeof(Datamodel.SingleEntry))
                    {
                        Datamodel.SingleEntry singleEntry = (Datamodel.SingleEntry)e;
                        MyMicroBalance.MmbmSyncService.SingleEntry msingleEntry = new MyMicroBalance.MmbmSyncService.SingleEntry(singleEntry, datamodel.PropertyConfiguration.getPropertyDictionary());
                        entry = msingleEntry;
                    }
                    else if (e.GetType() == typeof(Datamodel.RegularEntry))
                    {
                        Datamodel.RegularEntry regEntry = (Datamodel.RegularEntry)e;
                        MyMicroBalance.MmbmSyncService.RegularEntry mregEntry = new MyMicroBalance.MmbmSyncService.RegularEntry(regEntry, datamodel.PropertyConfiguration.getPropertyDictionary());
                        entry = mregEntry;
                    }
                    // inAccountId and precalculateMonthlyBalance are passed through unchanged on
                    // each attempt.
                    wsResult = mmbmSyncService.PushEntry(username, password, entry, inAccountId, precalculateMonthlyBalance);
                    trialCounter = trialCounter + 1;
                } while (!wsResult.success && trialCounter <= maxTrials);

                bIsSuccess = wsResult.success;
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;

            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
                bIsSuccess = false;
            }
            catch (Exception ex)
            {
                mmbmSyncService.Abort();
                exceptionHandler.logException("An error occured when pushEntry():" + ex.ToString());

                bIsSuccess = false;
            }
            finally
            {
                // Covers the success path, where Close is never called; aborting a client that is
                // already aborted is skipped because its state is then Closed.
                if (mmbmSyncService.State != CommunicationState.Closed) mmbmSyncService.Abort();
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Pulls an entry, retrying while null up to four calls, then converts by exact type with
        /// the datamodel's property dictionary. If the reply is still null after the loop,
        /// entry.GetType() throws NullReferenceException into the generic catch, which closes the
        /// client and logs. The method then returns null. An unmatched entry type also gives null.
        /// </summary>
        public Datamodel.Entry pullEntry(String username, String password, String entryId, String inAccountId)
        {
            Datamodel.Entry dataEntry = null;

            mmbmSyncService = CreateClient();

            try
            {
                MyMicroBalance.MmbmSyncService.Entry entry = null;

                int trialCounter = 0;
                do
                {
                    entry = mmbmSyncService.PullEntry(username, password, entryId, inAccountId);
                    trialCounter = trialCounter + 1;
                } while (entry == null && trialCounter <= maxTrials);

                if (entry.GetType() == typeof(MyMicroBalance.MmbmSyncService.SingleEntry))
                {
                    MyMicroBalance.MmbmSyncService.SingleEntry wcfEntry = (MyMicroBalance.MmbmSyncService.SingleEntry)entry;
                    dataEntry = wcfEntry.generateDatamodelSingleEntry(datamodel, datamodel.PropertyConfiguration.getPropertyDictionary());
                }
                else if (entry.GetType() == typeof(MyMicroBalance.MmbmSyncService.RegularEntry))
                {
                    MyMicroBalance.MmbmSyncService.RegularEntry wcfRegEntry = (MyMicroBalance.MmbmSyncService.RegularEntry)entry;
                    dataEntry = wcfRegEntry.generateDatamodelRegularEntry(datamodel, datamodel.PropertyConfiguration.getPropertyDictionary());
                }


            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (System.TimeoutException)
            {
                mmbmSyncService.Abort();
            }
            catch (Exception e)
            {
                mmbmSyncService.Close();
                exceptionHandler.logException("An error occured when pullEntry():" + e.ToString());
            }
            finally
            {
                // Runs after every path; only a client not already Closed is aborted.
                if (mmbmSyncService.State != CommunicationState.Closed) mmbmSyncService.Abort();
            }

            return dataEntry;
        }

        /*** Deletion ***/

        public List<MyMicroBalance.Datamodel.DeletedObject> getDeletedObjectsList(String username, String password, DateTime sinceUTCtime)
        {
            // Converts the server's deletions since sinceUTCtime into data-model DeletedObjects.
            // On failure it returns whatever was added before the exception and sets a failed
            // wsResult. An empty list can therefore mean either no deletions or a failed call.
            List<MyMicroBalance.Datamodel.DeletedObject> dataDelList = new List<Datamodel.DeletedObject>();

            mmbmSyncService = CreateClient();

            try
            {
                MyMicroBalance.MmbmSyncService.DeletedObject[] listOfDelObjs = mmbmSyncService.GetDeletedObjects(username, password, sinceUTCtime);

                foreach (var wcfDelObj in listOfDelObjs)
                {
                    // DatamodelObjectType is converted between the two enums by numeric value,
                    // here and in submitDeletedObjectsToServer, so both enums must keep the same
                    // numbering.
                    dataDelList.Add(new MyMicroBalance.Datamodel.DeletedObject(wcfDelObj.Id, wcfDelObj.InAccountId, wcfDelObj.DeletedAt,
                        (Datamodel.DatamodelObjectType)wcfDelObj.DatamodelObjectType));
                }
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception e)
            {
                mmbmSyncService.Close();
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;

                exceptionHandler.logException("An error occured when getDeletedObjectsList():" + e.ToString());
            }

            return dataDelList;
        }

        public Result submitDeletedObjectsToServer(String username, String password, List<MyMicroBalance.Datamodel.DeletedObject> deletedObjects)
        {
            // Converts the whole list to service objects once, then sends it through
            // ProcessDeletedObjects, retrying while the reply fails, up to four calls. On an
            // unexpected exception it logs and returns whatever wsResult holds at that point: the
            // empty Result from the start or the last server reply.
            wsResult = new Result();
            mmbmSyncService = CreateClient();

            try
            {
                List<MyMicroBalance.MmbmSyncService.DeletedObject> wcfDelObjects = new List<MyMicroBalance.MmbmSyncService.DeletedObject>();

                // A null deletedObjects list throws here and is handled by the generic catch.
                foreach (var dataDelObj in deletedObjects)
                {
                    wcfDelObjects.Add(new MyMicroBalance.MmbmSyncService.DeletedObject(dataDelObj.Id, dataDelObj.InAccountId, dataDelObj.DeletedAt,
                        (MyMicroBalance.MmbmSyncService.DatamodelObjectType)dataDelObj.DatamodelObjectType));
                }

                int trialCounter = 0;
                do
                {
                    wsResult = mmbmSyncService.ProcessDeletedObjects(username, password, wcfDelObjects.ToArray());
                    trialCounter = trialCounter + 1;
                } while (!wsResult.success && trialCounter <= maxTrials);

            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;

            }
            catch (System.Threading.ThreadAbortException)
            {

                mmbmSyncService.Close();

            }
            catch (Exception e)
            {
                exceptionHandler.logException("An error occured when submitDeletedObjectsToServer():" + e.ToString());
            }

            return wsResult;
        }

        /*** LOGGING ***/

        public Result logError(String username, String password, String internalError, String userMsg)
        {
            // Sends internalError and userMsg to LogSyncError in the positions logSyncWarning uses
            // for code and message. It returns the server's Result, or a failed Result with the
            // default message if the server cannot be reached.
            wsResult = new Result();

            try
            {
                mmbmSyncService = CreateClient();
                wsResult = mmbmSyncService.LogSyncError(username, password, internalError, userMsg);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException(e.ToString());
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }

                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        public Result logSuccess(String username, String password)
        {
            // Reports a successful sync for the user; connection failures and unexpected
            // exceptions become a failed Result, and only the latter is logged.
            wsResult = new Result();

            try
            {
                mmbmSyncService = CreateClient();
                wsResult = mmbmSyncService.LogSyncSuccess(username, password);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException(e.ToString());
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }

                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /*** AI ***/
        public Result callAiAssistant(String secToken, String license, String userLang, String aiChatDialogJson, AiAgentType aiAgentType, string gdprConsentVersion, DateTime gdprConsentTime)
        {
            // Forwards the chat dialog JSON to the server's AI agent call, authenticated by
            // secToken and license rather than username and password. aiAgentType is sent as its
            // enum member name through ToString(), so renaming a member changes the value the
            // server receives. The GDPR consent version and time are passed through unchanged.
            wsResult = new Result();

            try
            {
                mmbmSyncService = CreateClient();
                wsResult = mmbmSyncService.CallAiAgent(secToken, license, userLang, aiChatDialogJson, aiAgentType.ToString(), gdprConsentVersion, gdprConsentTime);
                mmbmSyncService.Close();
            }
            catch (EndpointNotFoundException)
            {
                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }
            catch (System.Threading.ThreadAbortException)
            {
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }
            }
            catch (Exception e)
            {
                exceptionHandler.logException(e.ToString());
                if (mmbmSyncService != null)
                {
                    mmbmSyncService.Close();
                }

                wsResult = new Result();
                wsResult.success = false;
                wsResult.msg = noConnectionDefaultMsg;
            }

            return wsResult;
        }

        /*** MONTHLY BALANCE DIAGNOSTICS ***/
        public MonthlyBalanceDiagnosticsResult getMonthlyBalanceDiagnostics(String email, String password,
            String accountId, DateTime from, DateTime to, System.TimeSpan timeout,
            System.Threading.CancellationToken cancellation)
        {
            // Reads monthly balance diagnostics for one account with caller-set timeouts. Only the
            // month and year of from and to are sent, so any day in a month sends the same pair.
            // Cancellation before the call throws at once, and cancellation during it aborts the
            // client. Other failures return Success=false with ErrorCode "ReadFailed" and log only
            // the exception type.
            var result = new MonthlyBalanceDiagnosticsResult();
            MyMicroBalanceSynchronizeClient client = null;
            try
            {
                // Checked before a client is created, so a request already cancelled costs no
                // connection.
                cancellation.ThrowIfCancellationRequested();
                client = createDiagnosticClient(timeout);
                // Registering client.Abort makes cancellation fail the pending call at once.
                // Disposing the registration before Close keeps a late cancellation from aborting
                // a completed exchange.
                using (cancellation.Register(client.Abort))
                {
                    result = client.GetMonthlyBalanceDiagnostics(email, password, accountId,
                        from.Month, from.Year, to.Month, to.Year);
                }
                client.Close();
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                // If the failure came from the registered Abort, this converts it into
                // OperationCanceledException, so callers see a cancellation rather than a
                // ReadFailed result.
                cancellation.ThrowIfCancellationRequested();
                result = new MonthlyBalanceDiagnosticsResult
                {
                    Success = false,
                    ErrorCode = "ReadFailed",
                    AccountId = accountId
                };
                exceptionHandler.logException("getMonthlyBalanceDiagnostics: " + e.GetType().FullName);
            }
            finally
            {
                // Covers both the failure path and the case where Close did not complete.
                if (client != null && client.State != CommunicationState.Closed) client.Abort();
            }
            return result;
        }

        public EntryDiagnosticsResult getEntryDiagnostics(String email, String password, String accountId,
            DateTime from, DateTime to, String cursor, System.TimeSpan timeout,
            System.Threading.CancellationToken cancellation)
        {
            // Reads one page of entry diagnostics, at most 200 items per request, continuing from
            // cursor. Cancellation, timeout and failure handling match
            // getMonthlyBalanceDiagnostics.
            var result = new EntryDiagnosticsResult();
            MyMicroBalanceSynchronizeClient client = null;
            try
            {
                cancellation.ThrowIfCancellationRequested();
                client = createDiagnosticClient(timeout);
                using (cancellation.Register(client.Abort))
                {
                    // Both bounds are cut to midnight with Kind Unspecified, so the time of day is
                    // dropped and no time-zone marker is attached when the values are serialized.
                    result = client.GetEntryDiagnostics(email, password, accountId,
                        DateTime.SpecifyKind(from.Date, DateTimeKind.Unspecified),
                        DateTime.SpecifyKind(to.Date, DateTimeKind.Unspecified), 200, cursor);
                }
                client.Close();
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                cancellation.ThrowIfCancellationRequested();
                result = new EntryDiagnosticsResult
                {
                    Success = false,
                    ErrorCode = "ReadFailed",
                    AccountId = accountId
                };
                exceptionHandler.logException("getEntryDiagnostics: " + e.GetType().FullName);
            }
            finally
            {
                if (client != null && client.State != CommunicationState.Closed) client.Abort();
            }
            return result;
        }

        public EntryDiagnosticDetailsResult getEntryDiagnosticDetails(String email, String password,
            String accountId, String[] ids, System.TimeSpan timeout,
            System.Threading.CancellationToken cancellation)
        {
            // Fetches details for the given entry ids in one request. Cancellation and failure
            // handling match the other diagnostic calls, and failures return Success=false with
            // ErrorCode "ReadFailed".
            var result = new EntryDiagnosticDetailsResult();
            MyMicroBalanceSynchronizeClient client = null;
            try
            {
                cancellation.ThrowIfCancellationRequested();
                client = createDiagnosticClient(timeout);
                using (cancellation.Register(client.Abort))
                {
                    result = client.GetEntryDiagnosticDetails(email, password, accountId, ids);
                }
                client.Close();
            }
            catch (System.Threading.ThreadAbortException)
            {
                throw;
            }
            catch (System.OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                cancellation.ThrowIfCancellationRequested();
                result = new EntryDiagnosticDetailsResult
                {
                    Success = false,
                    ErrorCode = "ReadFailed",
                    AccountId = accountId
                };
                exceptionHandler.logException("getEntryDiagnosticDetails: " + e.GetType().FullName);
            }
            finally
            {
                if (client != null && client.State != CommunicationState.Closed) client.Abort();
            }
            return result;
        }

        /// <summary>
        /// Applies one caller-supplied timeout to opening, closing, sending and each operation. The
        /// binding timeouts are set before InnerChannel is read, because reading it creates the
        /// channel from the binding's settings at that moment.
        /// </summary>
        private MyMicroBalanceSynchronizeClient createDiagnosticClient(System.TimeSpan timeout)
        {
            var client = new MyMicroBalanceSynchronizeClient();
            client.Endpoint.Binding.OpenTimeout = timeout;
            client.Endpoint.Binding.CloseTimeout = timeout;
            client.Endpoint.Binding.SendTimeout = timeout;
            client.InnerChannel.OperationTimeout = timeout;
            return client;
        }
    }
}
