namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// Outcome of an operation: whether it succeeded, a message for the user and an optional
    /// result (a loaded datasource, a list of affected ids, ...).
    /// </summary>
    public class ResultObject
    {
        public bool Success { get; set; }
        public string Msg { get; set; }
        public object ResObject { get; set; }
    }
}
