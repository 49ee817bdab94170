/*
 * Three-value enum whose default value, zero, is None.
 */
namespace MyMicroBalance.Datamodel
{
    public enum EntryTransferType
    {
        None,
        Copy,
        Transfer,
    }
}
