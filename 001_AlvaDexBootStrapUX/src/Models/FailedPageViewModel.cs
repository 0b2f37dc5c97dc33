namespace AlvaDex.BootStrap.UX.Models
{
    
    #region Using Directives

    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    #endregion

    /// <summary>
    /// The View Model for a page that displays an error message in the event the install fails.
    /// </summary>
    public class FailedPageViewModel : BindableUI
    {
        #region Public Constructors

        public FailedPageViewModel(EngineModel root)
        {
            this.Model = root;
        }

        #endregion

        public EngineModel Model { get; private set; }

        /// <summary>
        /// Rebuilt on every read, e.g. PlannedAction Install and product "App" give "(Failed)
        /// Install App". A null product name adds nothing after the space.
        /// </summary>
        public string Title
        {
            get
            {
                return "(Failed) " + Model.PlannedAction.ToString() + " " + Model.ProductName;
            }
        }
    }
}
