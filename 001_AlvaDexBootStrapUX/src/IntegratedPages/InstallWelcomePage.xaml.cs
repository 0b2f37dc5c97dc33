/*
 * A page for the engine view, named InstallWelcomePage. Initialize must run before the page is
 * shown, so its bindings find a WelcomePageViewModel over the EngineModel as DataContext.
 * OnBeforeShowPage never skips it.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for InstallWelcomePage.xaml
    /// </summary>
    public partial class InstallWelcomePage : UserControl, IVisualPageContent {
        public InstallWelcomePage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "InstallWelcomePage"; }
        }

        public void Initialize(EngineModel Model) {
            DataContext = new WelcomePageViewModel(Model);
        }

        public bool OnBeforeShowPage() {
            return true;
        }
    }
}
