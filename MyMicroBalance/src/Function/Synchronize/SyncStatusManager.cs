/*
 * Keeps process-wide synchronization state in a lazily created single instance. getInstance
 * creates it under _syncRoot with double-checked locking on a volatile field, and SyncInProgress
 * writes go through a separate lock.
 */
using MyMicroBalance.Function.Error;

namespace MyMicroBalance.Function.Synchronize
{
    public class SyncStatusManager
    {
        private static volatile SyncStatusManager _instance;
        private static readonly object _syncRoot = new object();
        private static readonly object _syncInProgressFunction = new object();

        private ExceptionHandler exceptionHandler;
        private bool syncInProgress;
        private bool databaseAvailable = true;

        public SyncStatusManager()
        {
            exceptionHandler = new ExceptionHandler();
        }

        public static SyncStatusManager getInstance()
        {
            if (_instance == null)
            {
                lock (_syncRoot)
                {
                    if(_instance == null)
                    {
                        _instance = new SyncStatusManager();
                    }
                }
            }
            return _instance;
        }
        public bool SyncInProgress
        {
            get { return syncInProgress; }
            set {
                // Only the setter takes this lock; the getter reads the field without it.
                lock (_syncInProgressFunction)
                {
                    syncInProgress = value;
                }
            }
        }
    }
}
