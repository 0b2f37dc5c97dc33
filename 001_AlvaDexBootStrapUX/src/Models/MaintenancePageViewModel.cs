/*
 * Backs the maintenance page. It decides from configuration and the planned action whether the
 * modify option shows, and it exposes the enable flags and the title that the page binds to.
 */
namespace AlvaDex.BootStrap.UX.Models
{
    using System.Windows;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;


    public class MaintenancePageViewModel : BindableUI
    {
        #region Public Constructors

        public MaintenancePageViewModel(EngineModel root)
        {
            Model = root;
            // Repair starts disabled and uninstall enabled, and no code in this class changes
            // either value afterwards.
            this.RepairEnabled = false;
            this.UninstallEnabled = true;
            // The && binds before ?:, so modify is Visible only when AllowModify is set and the
            // planned action is Modify. Otherwise it is Hidden, which keeps its layout space.
            this.ModifyEnabled = AlvaDexBA.Configuration.AllowModify && root.PlannedAction == LaunchAction.Modify ? Visibility.Visible : Visibility.Hidden;
            
        }

        public EngineModel Model { get; private set; }

        #endregion

        #region Public Properties
        public string Title
        {
            get
            {
                // The title reads ModifyEnabled, so it mentions modifying only when that option is
                // visible.
                return ModifyEnabled == Visibility.Visible ? "Modify or " + " Uninstall application" : " Uninstall application";
            }
        }

        public Visibility ModifyEnabled
        {
            get
            {
                return GetValue<Visibility>();
            }
            set
            {
                SetValue<Visibility>(value);
            }
        }

        public bool RepairEnabled
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue<bool>(value);
            }
        }

        public bool UninstallEnabled
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                SetValue<bool>(value);
            }
        }
        #endregion
    }
}
