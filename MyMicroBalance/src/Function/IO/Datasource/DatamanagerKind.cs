namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// Where the data model keeps its data.
    /// </summary>
    public enum DatamanagerKind
    {
        Xml,
        SqlDatabase
    }
}
