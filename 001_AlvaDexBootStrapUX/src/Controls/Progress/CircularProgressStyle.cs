namespace AlvaDex.BootStrap.UX.Controls.Progress
{
    /// <summary>
    /// The colour themes of CircularProgress.
    /// </summary>
    public enum CircularProgressStyle
    {
        TransOrchid,
        TransBlue,
        DarkBlue,
        DarkOrange,
        DarkOrchid,
        LightBlue,
        LightOrchid,
        LightOrange
    }
}
