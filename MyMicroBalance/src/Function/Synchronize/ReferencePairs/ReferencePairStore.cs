/*
 * Declares three serializable data-contract records for linked entry pairs. The first holds a
 * transfer flag with an update time, and the second is a key made of two account and entry id
 * pairs. The third holds both sides' entry data, their stamps and deletion flags, and a shared
 * mode.
 */
using System;
using System.Runtime.Serialization;

namespace MyMicroBalance.Function.Synchronize.ReferencePairs
{
	[DataContract]
	public sealed class ReferenceModeState
	{
		[DataMember] public bool Transfer;
		[DataMember] public DateTime Updated;
	}

	[DataContract]
	public sealed class ReferencePairKey
	{
		[DataMember] public string FirstAccountId;
		[DataMember] public string FirstEntryId;
		[DataMember] public string SecondAccountId;
		[DataMember] public string SecondEntryId;
	}

	[DataContract]
	public sealed class ReferencePairState
	{
		[DataMember] public ReferencePairEntryData First;
		[DataMember] public ReferencePairEntryData Second;
		[DataMember] public string FirstStamp;
		[DataMember] public string SecondStamp;
		[DataMember] public bool FirstDeleted;
		[DataMember] public bool SecondDeleted;
		[DataMember] public ReferenceModeState Mode;
	}
}
