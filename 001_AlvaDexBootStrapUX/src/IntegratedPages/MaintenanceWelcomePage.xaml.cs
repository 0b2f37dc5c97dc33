/*
 * Presents the maintenance welcome page: it returns itself as the page visual under a fixed name,
 * and Initialize binds a new MaintenancePageViewModel built from the EngineModel as its
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for MaintenanceWelcomePage.xaml
    /// </summary>
    public partial class MaintenanceWelcomePage : UserControl, IVisualPageContent {
        public MaintenanceWelcomePage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "MaintenanceWelcomePage"; }
        }
        public void Initialize(EngineModel Model) {
            DataContext = new MaintenancePageViewModel(Model);
        }

        /// <summary>
        /// Unlike the license page, this hook checks no condition and always returns true.
        /// </summary>
        public bool OnBeforeShowPage() {
            return true;
        }
    }
}
