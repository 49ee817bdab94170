/*
 * Four load outcomes; ReadError, not Ready, is the zero default value.
 */
namespace MyMicroBalance.Function.IO.Datasource
{
    public enum XmlFileLoadStatus
    {
        ReadError,
        Ready,
        InvalidXml,
        FileNotFound
    }
}
