namespace AlvaDex.BootStrap.UX.Controls.Progress
{
    /// <summary>
    /// The state that a CircularProgress draws: Current out of Total, as the percentage Completed.
    /// </summary>
    public class ProgressViewModel : BindableUI
    {
        public int Total
        {
            get { return GetValue<int>(); }
            set { SetValue(value); OnPropertyChanged("Completed"); }
        }

        /// <summary>
        /// With AutoReset set, a value that reaches Total starts again from zero.
        /// </summary>
        public int Current
        {
            get { return GetValue<int>(); }
            set { SetValue(AutoReset && Total > 0 && value >= Total ? 0 : value); OnPropertyChanged("Completed"); }
        }

        /// <summary>
        /// Current as a percentage of Total; 0 while Total is 0.
        /// </summary>
        public double Completed
        {
            get { return Total > 0 ? 100.0 * Current / Total : 0.0; }
        }

        public bool AutoReset
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string Title
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        public string CurrentAction
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }
    }
}
