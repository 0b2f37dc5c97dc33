/*
 * A page for the engine view, named FinishPage. Initialize must run before the page is shown, so
 * its bindings find a FinishPageViewModel over the EngineModel as DataContext. OnBeforeShowPage
 * always lets it show.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for FinishPage.xaml
    /// </summary>
    public partial class FinishPage : UserControl, IVisualPageContent {
        public FinishPage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "FinishPage"; }
        }

        public void Initialize(EngineModel Model) {
            DataContext = new FinishPageViewModel(Model);
        }

        public bool OnBeforeShowPage() {
            return true;
        }
    }
}
