namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// The stage of the run, which chooses the page shown.
    /// </summary>
    public enum InstallationState
    {
        Initializing,
        Detecting,
        Waiting,
        Planning,
        Applying,
        Applied,
        Failed,
        Licensing
    }
}
