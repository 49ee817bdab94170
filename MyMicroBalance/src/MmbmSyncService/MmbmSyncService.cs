using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;
using MyMicroBalance;
using MyMicroBalance.Datamodel;
using MyMicroBalance.Function.IO.Config;

namespace MyMicroBalance.MmbmSyncService
{
  [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
  [DataContract(Name = "DatamodelObjectType", Namespace = "http://schemas.datacontract.org/2004/07/MyMicroBalance.Datamodel")]
  public enum DatamodelObjectType
  {
    [EnumMember] Property,
    [EnumMember] Category,
    [EnumMember] Account,
    [EnumMember] SingleEntry,
    [EnumMember] RegularEntry,
  }
}

namespace MyMicroBalance.MmbmSyncService
{
  [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
  [DataContract(Name = "DateRangeKind", Namespace = "http://schemas.datacontract.org/2004/07/MyMicroBalance.Datamodel")]
  public enum DateRangeKind
  {
    [EnumMember] NotSpecified,
    [EnumMember] SimpleInterval,
    [EnumMember] UnregularList,
    [EnumMember] OpenEnd,
  }
}
