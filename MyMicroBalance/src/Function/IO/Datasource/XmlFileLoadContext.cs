namespace MyMicroBalance.Function.IO.Datasource
{
    /// <summary>
    /// Passed along when a data file is opened (Form1.openFile); it carries nothing yet.
    /// </summary>
    public class XmlFileLoadContext
    {
    }
}
