/*
 * Four file version tags; v2 is zero and vna comes last with value 3.
 */
namespace MyMicroBalance.Function.IO.Datasource
{
    public enum XmlFileVersion
    {
        v2,
        v3,
        v36,
        vna
    }
}
