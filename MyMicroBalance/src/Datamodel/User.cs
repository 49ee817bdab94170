namespace MyMicroBalance.Datamodel
{
    /// <summary>
    /// The user a database data source belongs to. A data file has no user, so the model holds
    /// none while a file is loaded.
    /// </summary>
    public class User
    {
        public string Id { get; set; }

        public string Email { get; set; }
    }
}
