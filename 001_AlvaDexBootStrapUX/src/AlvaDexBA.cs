using System;
using System.Windows.Threading;
using AlvaDex.BootStrap.UX;
using AlvaDex.BootStrap.UX.Configuration;
using AlvaDex.BootStrap.UX.Readers;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

[assembly: BootstrapperApplication(typeof(AlvaDexBA))]

namespace AlvaDex.BootStrap.UX
{
    /// <summary>
    /// The managed bootstrapper application that Burn loads: builds the model and the view, starts
    /// detection and runs the UI thread until the view closes.
    /// </summary>
    public class AlvaDexBA : BootstrapperApplication
    {
        /// <summary>
        /// ERROR_INSTALL_FAILURE as an HRESULT, the result of a run that stops before planning.
        /// </summary>
        private const int InstallFailure = unchecked((int)0x80070643);

        public static EngineModel Model { get; private set; }

        public static EngineView View { get; private set; }

        public static Dispatcher Dispatcher { get; private set; }

        public static BootstrapperConfiguration Configuration { get; private set; }

        protected override void Run()
        {
            Model = new EngineModel(this);
            Configuration = ConfigurationReader.GetConfiguration();
            Dispatcher = Dispatcher.CurrentDispatcher;
            View = new EngineView(Model);

            if (Display.Full == Model.Command.Display || Display.Passive == Model.Command.Display)
            {
                View.Show();
            }

            Model.InstallState = InstallationState.Detecting;
            this.Engine.Detect();
            Dispatcher.Run();
            this.Engine.Quit(Model.Result);
        }

        /// <summary>
        /// Plans the action. When the configuration requires a custom licence, a passive or silent
        /// install is planned only with a valid licence file; otherwise the run fails and ends.
        /// </summary>
        public static void Plan(LaunchAction action)
        {
            if (Configuration.RequireCustomLicense && LaunchAction.Install == action && Display.Full != Model.Command.Display)
            {
                bool passive = Display.Passive == Model.Command.Display;
                bool licensed = Dispatcher.Invoke(() => passive ? Model.LicenseValidationPage.OnPassiveInstall() : Model.LicenseValidationPage.OnSilentInstall());
                if (!licensed)
                {
                    Model.Message = "A valid licence file is required to install " + Model.ProductName + ".";
                    Model.Engine.Log(LogLevel.Error, Model.Message);
                    Model.InstallState = InstallationState.Failed;
                    Model.Result = InstallFailure;
                    if (passive)
                    {
                        Dispatcher.BeginInvoke((Action)View.Close);
                    }
                    else
                    {
                        Dispatcher.InvokeShutdown();
                    }
                    return;
                }
            }

            Model.PlannedAction = action;
            Model.InstallState = InstallationState.Planning;
            Model.Engine.Plan(action);
        }

        /// <summary>
        /// Plans a layout into the directory given on the command line, if any.
        /// </summary>
        public static void PlanLayout()
        {
            if (!string.IsNullOrEmpty(Model.Command.LayoutDirectory))
            {
                Model.LayoutDirectory = Model.Command.LayoutDirectory;
            }

            Plan(LaunchAction.Layout);
        }
    }
}
