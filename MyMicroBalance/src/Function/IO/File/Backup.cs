using MyMicroBalance.Function.Error;
using System;
using System.Collections.Generic;
using System.IO;
using MyMicroBalance.UserInterface;
using SOLVARA.Languages;

namespace MyMicroBalance.Function.IO.File {
    /// <summary>
    /// Keeps a set of dated copies of the data file, and removes the oldest when there are more
    /// than maxNumberOfBackups.
    /// </summary>
    public class Backup {
        #region fields

        /// <summary>
        /// This attribut contains the exception handle. 
        /// </summary>
        private ExceptionHandler exceptionHandler;
        /// <summary>
        /// This attribut contains the maximum number of created backups
        /// </summary>
        private int maxNumberOfBackups = 7;
        /// <summary>
        /// This attribut contains the end (suffix) of the backup file.
        /// </summary>
        private string fileEnd = ".backup";

        /// <summary>
        /// The default backup folder is "backup_" plus the data file name without its extension,
        /// next to the data file.
        /// </summary>
        private string subFolderPrefix = "backup_";
        #endregion

        #region constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public Backup() {

            exceptionHandler = ExceptionHandler.getInstance();
        }
        #endregion

        #region public methods
        /// <summary>
        /// This method creates a backup in the backup subfolder relative to the path of the source file. 
        /// The backup subfolder will be created if it doesn't exist.
        /// The method returns an int value which should be created and stored in a datamodel configuration object.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="lastBackupNumber"></param>
        /// <returns></returns>
        public int createBackup(String fileName, int lastBackupNumber, bool useIndividualBackupPath, string individualBackupPath) {
            int returnValue = 0;
            char[] trimChars = new char[] { '\\', '/' };

            String fullPath;
            if (!useIndividualBackupPath) {
                // use the standard path
                fullPath = Path.GetDirectoryName(fileName) + "\\" +
                               subFolderPrefix + Path.GetFileNameWithoutExtension(fileName).Trim(trimChars) + "\\";

            } else {
                // use the path which was set in the configuration 
                fullPath = individualBackupPath.TrimEnd(trimChars) + "\\";
            }

            try {
                // determine the next number for a created backup.
                if (lastBackupNumber < maxNumberOfBackups) {
                    returnValue = lastBackupNumber + 1;
                }
                else {
                    returnValue = 1;
                }

                // check the existence of the backup path
                if (!Directory.Exists(fullPath)) {
                    Directory.CreateDirectory(fullPath);
                }
                else {
                    // delete old or oldest backups
                    deleteOldBackups(fullPath);
                }

                // check if the path exists, if not, a message is showed.
                if (!Directory.Exists(fullPath)) {
                    MessageBoxes.importantImforation(Dictionary.getWord("backuppathdoesnotexistsandcannotcreated"));

                }
                // otherwise a backup is created
                else {
                    if ((System.IO.File.Exists(fileName)) && ((System.IO.File.GetAttributes(fileName)
                            & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)) {
                        MessageBoxes.importantImforation(Dictionary.getWord("createbacknotpossibleduetoreadonly"));
                    }
                    else {
                        if (System.IO.File.Exists(fileName)) {
                            // The name ends in ".backup" plus yyyyMMdd, so a second backup on the
                            // same day overwrites the first.
                            System.IO.File.Copy(fileName, fullPath
                                + Dictionary.getWord("backup") + "_" + Path.GetFileName(fileName) + fileEnd
                                + DateTime.Now.ToString("yyyy") + DateTime.Now.ToString("MM") + DateTime.Now.ToString("dd")
                                , true);
                        }
                    }
                }
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured while trying to make a backup: " + ex.ToString());
            }
            return returnValue;
        }
        #endregion

        #region private methods

        /// <summary>
        /// This method deletes old backups and preserves the newest backups.
        /// </summary>
        /// <param name="fullPath"></param>
        private void deleteOldBackups(String fullPath) {

            try {
                string[] allFileNames = Directory.GetFiles(fullPath);

                SortedDictionary<int, String> sortedFileNames = new SortedDictionary<int, string>();
                foreach (String fileName in allFileNames) {
                    // A name ending in ".backup" followed by eight digits for the date is 15
                    // characters longer, and the suffix sits exactly there; other files are
                    // ignored.
                    if (fileName.Length > 15) {
                        if (fileName.Substring(fileName.Length - 15, fileEnd.Length).Equals(fileEnd)) {
                            try {
                                // The date as yyyyMMdd sorts the same as the dates themselves.
                                // Names that do not parse, or that have a date already seen, are
                                // skipped on purpose.
                                sortedFileNames.Add(Convert.ToInt32(
                                    fileName.Substring(fileName.Length - 8, 8)),
                                    fileName);
                            }
                            catch (Exception) { }
                        }
                    }
                }

                List<int> deleteFilesList = new List<int>();
                SortedDictionary<int, String>.Enumerator enumerator = sortedFileNames.GetEnumerator();
                // The oldest entries are collected until only maxNumberOfBackups remain: with 10
                // files the three oldest go.
                for (int i = sortedFileNames.Count; i > maxNumberOfBackups && enumerator.MoveNext(); i--) {
                    deleteFilesList.Add(enumerator.Current.Key);
                }

                string fileToDelete = string.Empty;
                foreach (int value in deleteFilesList) {
                    fileToDelete = string.Empty;
                    sortedFileNames.TryGetValue(value, out fileToDelete);
                    if (!fileToDelete.Equals(string.Empty)) {
                        System.IO.File.Delete(fileToDelete);
                        sortedFileNames.Remove(value);
                    }
                }
            }
            catch (Exception ex) {
                exceptionHandler.logException("An error occured when deleting old backups: " + ex.ToString());
            }
        }
        #endregion
    }
}
