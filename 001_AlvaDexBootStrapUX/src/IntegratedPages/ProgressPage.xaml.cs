/*
 * Presents the progress page, returning itself as the page visual under a fixed name. Initialize
 * binds a ProgressPageViewModel made from the EngineModel as its DataContext, and no reference to
 * that view model is kept.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaDex.BootStrap.UX.Models;

namespace AlvaDex.BootStrap.UX.IntegratedPages
{
    /// <summary>
    /// Interaction logic for ProgressPage.xaml
    /// </summary>
    public partial class ProgressPage : UserControl, IVisualPageContent {
        public ProgressPage() {
            InitializeComponent();
        }

        public FrameworkElement Page {
            get { return this; }
        }

        public string PageName {
            get { return "ProgressPage"; }
        }

        /// <summary>
        /// Each call replaces the DataContext with a fresh view model built from the given
        /// EngineModel.
        /// </summary>
        public void Initialize(EngineModel Model) {
            DataContext = new ProgressPageViewModel(Model);
        }

        public bool OnBeforeShowPage() {
            return true;
        }
    }
}
