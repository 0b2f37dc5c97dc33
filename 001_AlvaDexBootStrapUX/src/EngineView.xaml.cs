/*
 * Builds the installer's main window around an EngineModel: it ties the window's lifetime to the
 * engine and dispatcher, gives the model a minimize command, and merges one theme dictionary
 * chosen from configuration. It then binds the model and hands it the native window handle.
 */
namespace AlvaDex.BootStrap.UX
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using AlvaDex.BootStrap.UX.Properties;
    using AlvaDex.BootStrap.UX.Readers;


    /// <summary>
    /// Interaction logic for EngineView.xaml
    /// </summary>
    public partial class EngineView : Window
    {
        #region Public Constructor

        public EngineView(EngineModel model)
        {
            // The splash screen is closed only once this window has loaded, so the splash stays up
            // until the window is ready to show.
            Loaded += (sender, e) =>
            {
                model.Engine.CloseSplashScreen();                
            };

            // Ending the dispatcher when the window closes stops the message loop this view runs
            // on.
            Closed += (sender, e) => Dispatcher.InvokeShutdown();
            model.MinimizeCommand = new ActionCommand(() => AlvaDexBA.View.WindowState = WindowState.Minimized);
            
            InitializeComponent();

            var theme = AlvaDexBA.Configuration.Theme;
            // Matching is case-insensitive. A blank theme becomes "Default", which falls through
            // to RootTheme like any name other than orange or blue.
            theme = string.IsNullOrWhiteSpace(theme) ? "Default" : theme;

            if (string.Equals(theme, "orange", StringComparison.OrdinalIgnoreCase))
            {
                this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/AlvaDex.BootStrap.UX;component/Styles/OrangeTheme.xaml", UriKind.RelativeOrAbsolute) });
            }
            else if (string.Equals(theme, "blue", StringComparison.OrdinalIgnoreCase))
            {
                this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/AlvaDex.BootStrap.UX;component/Styles/BlueTheme.xaml", UriKind.RelativeOrAbsolute) });
            }
            else
            {
                this.Resources.MergedDictionaries.Add(new ResourceDictionary() { Source = new Uri("/AlvaDex.BootStrap.UX;component/Styles/RootTheme.xaml", UriKind.RelativeOrAbsolute) });
            }
            
            DataContext = model;
            // EnsureHandle creates the native handle now, before the window is shown, so the model
            // holds it from construction on.
            model.ViewWindowHandle = new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
        }

        #endregion

        private void TitleBar_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // DragMove lets the title bar move the window, and WPF requires the left button to be
            // down when it is called.
            DragMove();
        }
    }
}
