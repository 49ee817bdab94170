/*
 * Four scopes for changing a regular entry relative to today, plus Cancel.
 */
namespace MyMicroBalance.Datamodel
{
    public enum ChangeRegEntryResult
    {
        ChangeFullTime,
        ChangeUntilToday,
        ChangeOnlyToday,
        ChangeFromToday,
        Cancel
    }
}
