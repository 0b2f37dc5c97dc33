/*
 * Shows the license-file entry as a page. Initialize wraps the EngineModel in a
 * LicenseValidationViewModel, keeps it in _model and binds it as the DataContext, and later text
 * edits are passed to that model for validation.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models.CustomLicensing;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for LicenseValidationPage.xaml
    /// </summary>
    public partial class LicenseValidationPage : UserControl, IVisualPageContent {
        private LicenseValidationViewModel _model;

        public LicenseValidationPage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "LicenseValidationPage"; }
        }
        public void Initialize(EngineModel Model) {
            _model = new LicenseValidationViewModel(Model);
            DataContext = _model;
        }

        /// <summary>
        /// _model stays null until Initialize runs, so edits made before then are ignored rather
        /// than throwing.
        /// </summary>
        private void LicenseFileTextBoxTextChanged(object sender, TextChangedEventArgs e) {
            var model = _model;
            if (model != null) {
                model.ValidateLicenseFile(LicenseFileTextBox.Text);
            }
        }
        public bool OnBeforeShowPage() {
            return AlvaDexBA.Configuration.RequireCustomLicense;
        }

        /// <summary>
        /// Both install-mode hooks return false until Initialize has built a model, and after that
        /// return what the model decides.
        /// </summary>
        public bool OnPassiveInstall() {
            var model = _model;
            return model != null && model.OnPassiveMode();
        }

        public bool OnSilentInstall() {
            var model = _model;
            return model != null && model.OnSilentMode();
        }
    }
}
