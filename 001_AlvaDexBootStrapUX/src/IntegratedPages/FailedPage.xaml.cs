/*
 * A page for the engine view, named FailedPage. Initialize must run before the page is shown, so
 * its bindings find a FailedPageViewModel over the EngineModel as DataContext. OnBeforeShowPage
 * always lets it show.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for FailedPage.xaml
    /// </summary>
    public partial class FailedPage : UserControl, IVisualPageContent {
        public FailedPage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "FailedPage"; }
        }

        public void Initialize(EngineModel Model) {
            DataContext = new FailedPageViewModel(Model);
        }

        public bool OnBeforeShowPage() {
            return true;
        }
    }
}
