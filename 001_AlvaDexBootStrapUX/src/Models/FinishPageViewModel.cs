/*
 * Supplies the finish page's title and a success message worded for the action the bootstrapper
 * has completed.
 */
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
                // A null product name gives an empty title rather than null.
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
                string subtitle = "";
                // Each of the four named actions gets its own sentence, and any other LaunchAction
                // value gets the generic wording. For example, Repair with product name X yields
                // "Successfully repaired X".
                switch(AlvaDexBA.Model.PlannedAction)
                {
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Install:
                        // A null product name interpolates as empty text, so the result is
                        // "Successfully installed " with nothing after it.
                        subtitle = $"Successfully installed {Model.ProductName}";
                        break;
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Uninstall:
                        subtitle = $"Successfully uninstalled {Model.ProductName}";
                        break;
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Repair:
                        subtitle = $"Successfully repaired {Model.ProductName}";
                        break;
                    case Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify:
                        subtitle = $"Successfully modified {Model.ProductName}";
                        break;
                    default:
                        subtitle = $"Action successfully finished";
                        break;

                }
                return subtitle;
            }
        }

        #endregion
    }
}
