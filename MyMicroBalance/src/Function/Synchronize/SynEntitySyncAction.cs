/*
 * Two sync directions, with Pushed being zero and the default value.
 */
namespace MyMicroBalance.Function.Synchronize
{
    public enum SynEntitySyncAction
    {
        Pushed,
        Pulled
    }
}
