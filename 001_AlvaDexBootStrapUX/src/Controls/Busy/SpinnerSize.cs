namespace AlvaDex.BootStrap.UX.Controls.Busy
{
    /// <summary>
    /// The sizes that SpinnerSizeConverter turns into pixels.
    /// </summary>
    public enum SpinnerSize
    {
        XSmall,
        Small,
        Medium,
        Large
    }
}
