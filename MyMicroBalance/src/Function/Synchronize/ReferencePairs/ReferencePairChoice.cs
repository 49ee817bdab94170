/*
 * Four pair choices; Cancel is zero, so the default value means cancel.
 */
namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    public enum ReferencePairChoice { Cancel, Local, Remote, Skip }
}
