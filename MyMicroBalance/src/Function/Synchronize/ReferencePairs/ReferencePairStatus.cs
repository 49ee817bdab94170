/*
 * Six serialized statuses. Succeeded is an alias with the same value as Success and has no
 * EnumMember attribute of its own.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
    [DataContract]
    public enum ReferencePairStatus
    {
        [EnumMember] Success,
        [EnumMember] AlreadyApplied,
        [EnumMember] Conflict,
        [EnumMember] InvalidPair,
        [EnumMember] NotAuthorized,
        [EnumMember] WriteFailed,
        Succeeded = Success,
    }
}
