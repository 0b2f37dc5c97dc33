/*
 * Drives the progress page from engine events. The constructor creates two percentage-based
 * progress models and subscribes to the bootstrapper's execute-progress and MSI-message events.
 * The handlers then push the overall and per-package percentages, and the current MSI action name,
 * into those models for the page to bind to.
 */
namespace AlvaDex.BootStrap.UX.Models
{   
    #region Using Directives

    using System;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using System.Windows;
    using AlvaDex.BootStrap.UX.Controls.Progress;

    #endregion

    public class ProgressPageViewModel : BindableUI
    {
        #region Public Constructors

        public ProgressPageViewModel(EngineModel root)
        {
            // Total is 100 because the handlers feed raw percentages into Current.
            this.BundleCircularProgress = new ProgressViewModel() { AutoReset = false, Total = 100 };

            this.PackageCircularProgress = new ProgressViewModel() { AutoReset = false, Total = 100 };

            this.Model = root;
            // Subscribing here starts updates as soon as this view model exists. Both progress
            // models are created above because the handlers write to them.
            this.Model.Bootstrapper.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(Bootstrapper_ExecuteProgress);
            this.Model.Bootstrapper.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(Bootstrapper_ExecuteMsiMessage);

            this.BundleCircularProgress.Title = "Overrall Progress";
            this.BundleCircularProgress.CurrentAction = "Applying";

            this.PackageCircularProgress.Title = "Installing: " + Model.ProductName;
        }

        void Bootstrapper_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
           
            // Locking on this instance keeps the two handlers from writing to the progress models
            // at the same time.
            lock (this)
            {
                if (e.MessageType == InstallMessage.ActionStart)
                {
                    // Takes the fourth colon-separated field, then its second period-separated
                    // piece. For example, "a: b: c: d. e." gives " d. e.", then " e". That value
                    // is stored untrimmed, and only when it is not blank.
                    string[] messageParts = e.Message.Split(new char[] { ':' })[3].Split(new char[] { '.' });
                    if (messageParts[1].Trim() != "")
                        this.PackageCircularProgress.CurrentAction = messageParts[1];
                }
            }
        }

        private void Bootstrapper_ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                this.BundleCircularProgress.Current = e.OverallPercentage;

                this.PackageCircularProgress.Current = e.ProgressPercentage;
            }
        }

        #endregion

        #region Public Properties

        public ProgressViewModel BundleCircularProgress
        {
            get { return GetValue<ProgressViewModel>(); }
            set { SetValue(value); }
        }

        public ProgressViewModel PackageCircularProgress
        {
            get { return GetValue<ProgressViewModel>(); }
            set { SetValue(value); }
        }

        public EngineModel Model { get; private set; }

        public string Title
        {
            get
            {
                // Uses the global model's planned action, and only Uninstall changes the verb.
                return ((AlvaDexBA.Model.PlannedAction == LaunchAction.Uninstall) ? "Uninstalling " : "Installing ") + " " + Model.ProductName;
            }
        }
       
        #endregion
    }
}
