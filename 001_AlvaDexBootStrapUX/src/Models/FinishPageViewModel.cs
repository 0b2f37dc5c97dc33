namespace AlvaDex.BootStrap.UX.Models
{   
    public class FinishPageViewModel : BindableUI
    {
        public FinishPageViewModel(EngineModel root)
        {
            this.Model = root;
        }

        #region Public Properties

        public EngineModel Model { get; private set; }

        public string Title
        {
            get
            {
                // A null product name shows as an empty title rather than null.
                return Model.ProductName ?? "";
            }
        }


        /// <summary>
        /// The wording follows the planned action on the global AlvaDexBA model, and the product
        /// name on this page's model.
        /// </summary>
        public string Subtitle
        {
            get
            {
                string several = "";
                switch(AlvaDexBA.Model.PlannedAction)
                {
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Install:
                        several = $"Successfully installed {Model.ProductName}";
                        break;
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Uninstall:
                        several = $"Successfully uninstalled {Model.ProductName}";
                        break;
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Repair:
                        several = $"Successfully repaired {Model.ProductName}";
                        break;
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify:
                        several = $"Successfully modified {Model.ProductName}";
                        break;
                    // Any other LaunchAction value gets the generic text without a product name.
                    default:
                        several = $"Action successfully finished";
                        break;

                }
                return several;
            }
        }

        #endregion
    }
}
