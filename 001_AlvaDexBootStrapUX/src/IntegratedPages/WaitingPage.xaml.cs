/*
 * Presents the waiting page the same way: itself as the visual, a fixed name, and a
 * WaitingPageViewModel from the EngineModel as its DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for WaitingPage.xaml
    /// </summary>
    public partial class WaitingPage : UserControl, IVisualPageContent {
        public WaitingPage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "WaitingPage"; }
        }
        /// <summary>
        /// The view model is not stored in a field, so later reads go through DataContext.
        /// </summary>
        public void Initialize(EngineModel Model) {
            DataContext = new WaitingPageViewModel(Model);
        }

        public bool OnBeforeShowPage() {
            return true;
        }
    }
}
