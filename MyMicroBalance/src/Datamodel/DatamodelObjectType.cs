/*
 * Data contract enum of five datamodel object kinds, each member marked for serialization.
 */
using System.Runtime.Serialization;

namespace MyMicroBalance.Datamodel
{
  [DataContract]
  public enum DatamodelObjectType
  {
    [EnumMember] Property,
    [EnumMember] Category,
    [EnumMember] Account,
    [EnumMember] SingleEntry,
    [EnumMember] RegularEntry,
  }
}
