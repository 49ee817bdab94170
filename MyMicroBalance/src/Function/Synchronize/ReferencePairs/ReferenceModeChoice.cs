/*
 * Four choices; Local equals Copy and Remote equals Transfer, so they share values.
 */
namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    public enum ReferenceModeChoice { Cancel, Copy, Transfer, Skip, Local = Copy, Remote = Transfer }
}
