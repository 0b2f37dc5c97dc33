/*
 * Backs the welcome page. The constructor loads the license box and sets the title and
 * visibilities from configuration. The install directory is read from, and written back to, the
 * bundle's INSTALLDIR variable. Any change to the license checkbox or the directory re-runs
 * CheckInstallButtonEnabled, which decides whether Install is available.
 */
namespace AlvaDex.BootStrap.UX.Models
{
    #region Using Directives

    using System.Windows;
    using AlvaDex.BootStrap.UX.Readers;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System;
    using System.Windows.Forms;

    #endregion

    public class WelcomePageViewModel : BindableUI
    {
        #region Private Fields

        private bool _installDirPathResolved = false;
        private bool _installFoldersValid = false;
        /// <summary>
        /// PathValidationErrorVisibility shows the error text only while this flag is true.
        /// </summary>
        private bool IsPathValidationError;
        #endregion

        public WelcomePageViewModel(EngineModel root)
        {
            Model = root;
            var licenseRtfReader = new LicenseRtfReader();
            // The license box is loaded whether or not ShowLicenseFile is set, and anything
            // GetLicenseBox throws propagates out of this constructor.
            LicenseDocument = licenseRtfReader.GetLicenseBox();
            _installFoldersValid = true;



            Title = AlvaDexBA.Configuration.ShowLicenseFile ? "You must agree to the license terms and conditions before you can install " + this.Model.ProductName
               : "Installing " + this.Model.ProductName;

            // When the license is hidden, Install is enabled right away. When the license is
            // shown, InstallEnabled is not set here and changes only through
            // AcceptLicenseChecked's setter.
            if (AlvaDexBA.Configuration.ShowLicenseFile)
            {
                LicenseInfoVisibility = Visibility.Visible;
            }
            else
            {
                LicenseInfoVisibility = Visibility.Collapsed;
                InstallEnabled = true;
            }

            if (AlvaDexBA.Configuration.ShowInstallDirectorySelection)
            {
                InstallDirVisibility = Visibility.Visible;
            }
            else
            {
                InstallDirVisibility = Visibility.Collapsed;
            }

            // ValidatePaths does not call CheckInstallButtonEnabled, so it leaves InstallEnabled
            // as the lines above set it.
            ValidatePaths();
        }

        #region Public Properties

        public ICommand FolderSelectionDialogCommand
        {
            get
            {
                // A new command is built on each read. Confirming the dialog assigns InstallDir,
                // whose setter stores the path and re-checks the Install button; cancelling
                // changes nothing.
                return new ActionCommand((param) =>
                {
                    using (FolderBrowserDialog dialog = new FolderBrowserDialog())
                    {
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            InstallDir = dialog.SelectedPath;
                        }
                    }
                });

            }
        }

        public EngineModel Model { get; private set; }

        public FrameworkElement LicenseDocument { get; set; }

        public Visibility PathValidationErrorVisibility
        {
            get
            {
                if (!this.IsPathValidationError)
                {
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }

            }
        }

        public Visibility InstallDirVisibility
        {
            get { return GetValue<Visibility>(); }
            set { SetValue(value); }
        }

        public Visibility LicenseInfoVisibility
        {
            get { return GetValue<Visibility>(); }
            set { SetValue(value); }
        }

        public string PathValidationError
        {
            get
            {
                return "The entered path is invalid.";
            }
        }

        public string Title
        {
            get { return GetValue<string>("WelcomePageTitle"); }
            set { SetValue(value, "WelcomePageTitle"); }
        }

        #region Public Binding Properties

        public string InstallDir
        {
            get
            {
                // The first read resolves INSTALLDIR once. It expands the stored value with
                // Engine.FormatString when it is non-empty, strips leading and trailing double
                // quotes, and writes the result back, so "\"X\"" becomes X. Later reads return the
                // stored variable directly.
                if (!_installDirPathResolved)
                {
                    string installDir = Model.ReadVariableFromBundle("INSTALLDIR");

                    if (!string.IsNullOrEmpty(installDir))
                    {
                        installDir = Model.Engine.FormatString(installDir);
                    }

                    installDir = installDir.Trim('"');
                    Model.WriteVariableToBundle("INSTALLDIR", installDir, false);

                    _installDirPathResolved = true;
                }


                return Model.ReadVariableFromBundle("INSTALLDIR");

            }
            set
            {
                // The value is written to the bundle first so that the change notification, path
                // validation and button check all see the new value.
                Model.WriteVariableToBundle("INSTALLDIR", value, false);
                OnPropertyChanged("InstallDir");
                ValidatePaths();
                CheckInstallButtonEnabled();
            }
        }

        

        public bool AcceptLicenseChecked
        {
            get
            {
                return GetValue<bool>();
            }
            set
            {
                // Install is re-evaluated after the value is stored, so ticking or clearing the
                // box enables or disables it at once.
                SetValue<bool>(value);
                CheckInstallButtonEnabled();
            }
        }

        public string AgreeToLicenseText
        {
            get
            {
                return "I agree to the License terms and conditions.";
            }
        }

        public bool InstallEnabled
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

        #endregion

        #region Private Methods

        /// <summary>
        /// Install is enabled only when the licence is accepted, or not shown, and the folders are
        /// valid. This overwrites whatever InstallEnabled held before.
        /// </summary>
        private void CheckInstallButtonEnabled()
        {
            // For example, with the license shown and the box unticked, Install stays disabled
            // whatever the folder flag holds.
            if ((AcceptLicenseChecked || !AlvaDexBA.Configuration.ShowLicenseFile) && _installFoldersValid)
            {
                InstallEnabled = true;
            }
            else
            {
                InstallEnabled = false;
            }
        }

        /// <summary>
        /// Sets the folder flag to true without inspecting InstallDir, so CheckInstallButtonEnabled
        /// turns only on the license condition.
        /// </summary>
        private void ValidatePaths()
        {
            _installFoldersValid = true;
           
        }
        #endregion        
    }
}
