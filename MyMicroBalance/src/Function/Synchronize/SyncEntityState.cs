/*
 * Five sync states; Synchrone is zero and None comes last.
 */
namespace MyMicroBalance.Function.Synchronize
{
    public enum SyncEntityState
    {
        Synchrone,
        MustMatch,
        SyncLocaleToServer,
        SyncServerToLocale,
        None
    }
}
