/*
 * Six sync entity kinds, with Property first at value zero.
 */
namespace MyMicroBalance.Function.Synchronize
{
    public enum SyncEntityType
    {
        Property,
        Account,
        Category,
        Entry,
        Balance,
        Settings
    }
}
