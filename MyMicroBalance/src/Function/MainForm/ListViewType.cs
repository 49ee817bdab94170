namespace MyMicroBalance.Function.MainForm
{
    /// <summary>
    /// The three list views of the main window.
    /// </summary>
    public enum ListViewType
    {
        Income,
        Expenditures,
        Search
    }
}
