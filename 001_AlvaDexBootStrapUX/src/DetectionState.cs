namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// Whether the bundle is installed already, or a newer one is.
    /// </summary>
    public enum DetectionState
    {
        Absent,
        Present,
        Newer
    }
}
