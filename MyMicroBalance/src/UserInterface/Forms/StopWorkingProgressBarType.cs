namespace MyMicroBalance.UserInterface.Forms
{
    /// <summary>
    /// What a StopWorkingProgressBarForm waits for.
    /// </summary>
    public enum StopWorkingProgressBarType
    {
        SynchronizationMatchesValues
    }
}
