/*
 * Acts as the bindable model behind the bootstrapper's WPF window. It subscribes to the Burn
 * engine's detect, plan, apply, cache, execute, error and progress events and turns them into
 * InstallState and DetectState changes, and the CurrentPage getter maps those two states onto
 * lazily created page objects. A run goes through DetectBegin and DetectComplete, then a plan
 * started either automatically or by a page command through AlvaDexBA.Plan, then PlanComplete
 * calling Engine.Apply, and finally ApplyComplete choosing the finish or failed page or closing
 * the window. Most engine callbacks answer Cancel once Canceled is set, which is how the Cancel
 * command reaches the engine. PreApplyState, saved just before applying, lets a canceled apply
 * fall back to the page the user came from.
 */
namespace AlvaDex.BootStrap.UX
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using AlvaDex.BootStrap.UX.IntegratedPages;
    using BurnResult = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Result;

    /// <summary>
    /// Model for the engine view.
    /// </summary>
    public class EngineModel : BindableUI
    {
        /// <summary>
        /// Names of Burn variables read through Engine; InstallFolder is also written by
        /// ParseCommandLine through InstallDirectory.
        /// </summary>
        private const string BurnBundleInstallDirectoryVariable = "InstallFolder";
        private const string BurnBundleLayoutDirectoryVariable = "WixBundleLayoutDirectory";
        private const string BurnBundleVersionVariable = "WixBundleVersion";
        private const string BurnBundleNameVariable = "WixBundleName";

        /// <summary>
        /// Download attempts per package or container id, counted by ResolveSource and emptied by
        /// ApplyBegin so each apply starts from zero.
        /// </summary>
        private Dictionary<string, int> downloadRetries;
        /// <summary>
        /// Packages that will execute, mapped to their position in execution order; PlanBegin
        /// empties it and PlanPackageComplete appends, so an id must appear only once per plan or
        /// Dictionary.Add throws.
        /// </summary>
        private Dictionary<string, int> executingPackageOrderIndex;
        private Version version;
        /// <summary>
        /// Number of apply phases reported by ApplyPhaseCount; ExecuteProgress divides the overall
        /// percentage by it.
        /// </summary>
        private int progressPhases;
        /// <summary>
        /// Set when a related bundle is detected with a downgrade operation; DetectComplete turns
        /// it into DetectionState.Newer.
        /// </summary>
        private bool downgrade;
        /// <summary>
        /// Backing field for Canceled; Cancel writes it directly.
        /// </summary>
        private bool canceled;
        private string message;
        private DateTime cachePackageStart;
        private DateTime executePackageStart;
        private ICommand completeCommand;
        private ICommand licenseCommand;
        private ICommand launchHomePageCommand;
        private ICommand launchNewsCommand;
        private ICommand installCommand;
        private ICommand repairCommand;
        private ICommand uninstallCommand;
        private ICommand tryAgainCommand;
        private InstallationState installState;
        private DetectionState detectState;


        /// <summary>
        /// Initializes a new instance of the <see cref="EngineModel"/> class for the view.
        /// </summary>
        /// <param name="ba">Bootstrapper application for the model.</param>
        public EngineModel(BootstrapperApplication ba)
        {
            // Both dictionaries exist before any handler is attached, because PlanBegin,
            // PlanPackageComplete, ApplyBegin and ResolveSource use them as soon as the engine
            // raises those events.
            this.downloadRetries = new Dictionary<string, int>();
            this.executingPackageOrderIndex = new Dictionary<string, int>();

            this.CancelCommand = new ActionCommand(() => this.Cancel());
            this.CloseCommand = new ActionCommand(() => this.Close());
            this.FinishedCommand = new ActionCommand(() => this.Finished());
            this.NextCommand = new ActionCommand(() => this.NextPage());
            this.PreviousCommand = new ActionCommand(() => this.PreviousPage());
            this.RepairCommand = new ActionCommand(() => this.Repair());
            this.UninstallCommand = new ActionCommand(() => this.Uninstall());
            this.ModifyCommand = new ActionCommand(() => this.Modify());

            // The handlers below set e.Result, which the engine reads to decide whether to
            // continue or cancel each step.
            this.Bootstrapper = ba;
            this.Bootstrapper.DetectBegin += this.DetectBegin;
            this.Bootstrapper.DetectRelatedBundle += this.DetectedRelatedBundle;
            this.Bootstrapper.DetectComplete += this.DetectComplete;
            this.Bootstrapper.PlanPackageBegin += this.PlanPackageBegin;
            this.Bootstrapper.PlanComplete += this.PlanComplete;
            this.Bootstrapper.ApplyBegin += this.ApplyBegin;
            this.Bootstrapper.CacheAcquireBegin += this.CacheAcquireBegin;
            this.Bootstrapper.CacheAcquireComplete += this.CacheAcquireComplete;
            this.Bootstrapper.ExecutePackageBegin += this.ExecutePackageBegin;
            this.Bootstrapper.ExecutePackageComplete += this.ExecutePackageComplete;
            this.Bootstrapper.Error += this.ExecuteError;
            this.Bootstrapper.ResolveSource += this.ResolveSource;
            this.Bootstrapper.ApplyComplete += this.ApplyComplete;
            this.Bootstrapper.Progress +=new EventHandler<ProgressEventArgs>(Bootstrapper_Progress);
            this.Bootstrapper.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(Bootstrapper_ExecuteProgress);
            this.Bootstrapper.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(Bootstrapper_ExecuteMsiMessage);
            this.Bootstrapper.PlanBegin +=new EventHandler<PlanBeginEventArgs>(PlanBegin);
            this.Bootstrapper.PlanPackageComplete += new EventHandler<PlanPackageCompleteEventArgs>(PlanPackageComplete);
            this.Bootstrapper.ApplyPhaseCount += new EventHandler<ApplyPhaseCountArgs>(ApplyPhaseCount);
            this.Bootstrapper.CacheAcquireProgress += new EventHandler<CacheAcquireProgressEventArgs>(CacheAcquireProgress);
            this.Bootstrapper.CacheComplete += new EventHandler<CacheCompleteEventArgs>(CacheComplete);
        }

        /// <summary>
        /// Native handle of the view window, passed to Engine.Apply in PlanComplete, so the view
        /// must set it before a plan completes.
        /// </summary>
        public IntPtr ViewWindowHandle { get; set; }
        
        public string LogoPath
        {
            get
            {
                if (Engine.StringVariables.Contains("LOGOPATH"))
                {
                    string assemblyFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string logoVariable = Engine.StringVariables["LOGOPATH"];

                    if (!String.IsNullOrWhiteSpace(logoVariable))
                    {
                        return @"file://" + assemblyFolder + "/" + logoVariable;
                    }
                }

                return string.Empty;
            }
        }

        public bool wasInstallPlan = false;

        /// <summary>
        /// Chooses the page the window shows from InstallState and, while waiting, from the detect
        /// state; the initializing, detecting and planning cases build a fresh WaitingPage on each
        /// read instead of using the cached WaitingPage property.
        /// </summary>
        public FrameworkElement CurrentPage
        {
            get
            {
                switch (InstallState)
                {
                    case InstallationState.Initializing:
                        return new WaitingPage();
                    case InstallationState.Waiting:
                        // A present bundle gets the maintenance page, a newer one the failed page
                        // with Message set as a side effect of reading this property, and anything
                        // else the install welcome page.
                        switch (AlvaDexBA.Model.DetectState)
                        {
                            case DetectionState.Present:
                                return MaintenanceWelcomePage;
                            case DetectionState.Newer:
                                this.Message = "A newer version of " + this.ProductName + " already exists.";
                                return FailedPageView;
                            case DetectionState.Absent:
                            default:
                                return InstallWelcomePageView;
                        }
                    case InstallationState.Applying:
                        return ProgressPageView;
                    case InstallationState.Applied:
                        return FinishPageView;
                    case InstallationState.Failed:
                        return FailedPageView;
                    case InstallationState.Licensing:
                        // The license page decides through OnBeforeShowPage whether it should
                        // appear; if not, NextPage is called from inside this getter, which in the
                        // Licensing state starts an install plan, and a WaitingPage is returned
                        // meanwhile.
                        IVisualPageContent content = LicenseValidationPage;
                        if ((content != null) && content.OnBeforeShowPage())
                        {
                            return LicenseValidationPage;
                        }
                        else
                        {
                            this.NextPage();
                            break;
                        }
                    case InstallationState.Detecting:
                    case InstallationState.Planning:
                        return new WaitingPage();
                }

                return new WaitingPage();
            }
        }

        /// <summary>
        /// Raising a change for CurrentPage makes bindings re-run the getter above, which is how
        /// the state setters switch pages.
        /// </summary>
        private void UpdateViewContent()
        {
            OnPropertyChanged("CurrentPage");
        }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Gets the command when the UI has sufficiently been disabled.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets the command when the UI has been completed.
        /// </summary>
        public ICommand FinishedCommand { get; set; }

        public ICommand MinimizeCommand { get; set; }

        /// <summary>
        /// Gets or sets the Command to progress to the next page.
        /// </summary>
        /// <value>Command to go next page.</value>
        public ICommand NextCommand { get; set; }

        /// <summary>
        /// Gets or sets the Command to go back to the previous page.
        /// </summary>
        /// <value>Command to go back a page.</value>
        public ICommand PreviousCommand { get; set; }

        public ICommand ModifyCommand { get; set; }

        public ICommand RepairCommand { get; set; }

        public ICommand UninstallCommand { get; set; }

        /// <summary>
        /// Gets the bootstrapper application.
        /// </summary>
        /// <value>Bootstrapper application.</value>
        public BootstrapperApplication Bootstrapper { get; private set; }
        /// <summary>
        /// Gets the currenct command line.
        /// </summary>
        /// <value>Command line.</value>
        public Command Command
        {
            get
            {
                return this.Bootstrapper.Command;
            }
        }

        /// <summary>
        /// Gets the engine for the bundle being installed.
        /// </summary>
        public Engine Engine
        {
            get
            {
                return this.Bootstrapper.Engine;
            }
        }

        /// <summary>
        /// Display name of the bundle from the WixBundleName variable, used in titles, messages and
        /// PackageName.
        /// </summary>
        public string ProductName
        {
            get
            {
                return this.Engine.StringVariables[BurnBundleNameVariable];
            }
        }

        public string DisplayVersion
        {
            get
            {
                return "v" + AlvaDexBA.Model.Version.ToString();
            }
        }

        /// <summary>
        /// Status code stored by ApplyComplete as the raw int HRESULT.
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// Overall percentage from ExecuteProgress, stored through GetValue and SetValue under the
        /// property name so bindings update.
        /// </summary>
        public int BundleProgress
        {
            get { return this.GetValue<int>("BundleProgress"); }
            set { this.SetValue(value, "BundleProgress"); }
        }

        /// <summary>
        /// The overall percentage divided by the phase count, set in ExecuteProgress.
        /// </summary>
        public int PackageProgress
        {
            get { return this.GetValue<int>("PackageProgress"); }
            set { this.SetValue(value, "PackageProgress"); }
        }

        /// <summary>
        /// Fixed label built from ProductName, not from the package currently executing.
        /// </summary>
        public string PackageName
        {
            get
            {
                return "Package: " + this.ProductName;
            }
        }

        /// <summary>
        /// Text after the first period in the latest MSI ActionStart message, set by
        /// Bootstrapper_ExecuteMsiMessage.
        /// </summary>
        public string ProgressMessage
        {
            get { return this.GetValue<string>("ProgressMessage"); }
            set { this.SetValue(value, "ProgressMessage"); }
        }

        /// <summary>
        /// Gets the version being installed or modified.
        /// </summary>
        public Version Version
        {
            // Reads WixBundleVersion once and caches it; a null result leaves the cache empty, so
            // the next read asks the engine again.
            get
            {
                if (null == this.version)
                {
                    this.version = this.Engine.VersionVariables[BurnBundleVersionVariable];
                }

                return this.version;
            }
        }

        public int ProgressPhases
        {
            get
            {
                return this.progressPhases;
            }
        }

        /// <summary>
        /// Gets or sets the install directory to use and update.
        /// </summary>
        public string InstallDirectory
        {
            get
            {
                // Returns null when InstallFolder is not defined instead of reading the indexer;
                // the setter creates or overwrites the variable.
                return this.Engine.StringVariables.Contains(BurnBundleInstallDirectoryVariable) ? this.Engine.StringVariables[BurnBundleInstallDirectoryVariable] : null;
            }

            set
            {
                this.Engine.StringVariables[BurnBundleInstallDirectoryVariable] = value;
            }
        }

        /// <summary>
        /// Gets or sets the layout directory to use and update.
        /// </summary>
        public string LayoutDirectory
        {
            get
            {
                // Same pattern for WixBundleLayoutDirectory, the target folder for a layout
                // action.
                return this.Engine.StringVariables.Contains(BurnBundleLayoutDirectoryVariable) ? this.Engine.StringVariables[BurnBundleLayoutDirectoryVariable] : null;
            }

            set
            {
                this.Engine.StringVariables[BurnBundleLayoutDirectoryVariable] = value;
            }
        }

        public bool Downgrade
        {
            get
            {
                return this.downgrade;
            }

            set
            {
                // Notifies only when the value flips, so repeated downgrade detections raise one
                // change.
                if (this.downgrade != value)
                {
                    this.downgrade = value;
                    this.OnPropertyChanged("Downgrade");
                }
            }
        }

        /// <summary>
        /// Action recorded for this run: DetectBegin resets it to Unknown, DetectComplete sets
        /// Modify, and ApplyComplete closes the window after a successful UpdateReplace.
        /// </summary>
        public LaunchAction PlannedAction { get; set; }

        public DetectionState DetectState
        {
            get
            {
                return detectState;
            }

            set
            {
                // A new value also refreshes CancelEnabled and CurrentPage, so the page can switch
                // in response to detection alone.
                if (this.detectState != value)
                {
                    this.detectState = value;
                    this.OnPropertyChanged("DetectState");
                    this.OnPropertyChanged("CancelEnabled");
                    this.UpdateViewContent();
                }
            }
        }

        public InstallationState InstallState
        {
            get
            {
                return installState;
            }

            set
            {
                // Every assignment is logged, even an unchanged one; only a real change notifies
                // bindings and re-evaluates CurrentPage.
                AlvaDexBA.Model.Engine.Log(LogLevel.Debug, "Setting installation state to [" + value.ToString() + "]");
                if (this.installState != value)
                {
                    this.installState = value;
                    this.OnPropertyChanged("InstallState");
                    this.OnPropertyChanged("CancelEnabled");
                    this.UpdateViewContent();
                }
            }
        }

        /// <summary>
        /// State captured by PlanComplete just before Applying; ExecuteError restores it on error
        /// 1223 during apply, and ApplyComplete then sees the two states equal and leaves the page
        /// alone.
        /// </summary>
        public InstallationState PreApplyState { get; set; }

        /// <summary>
        /// Read by the engine callbacks to answer Cancel; because Cancel sets the backing field,
        /// that path raises no Canceled change.
        /// </summary>
        public bool Canceled
        {
            get
            {
                return this.canceled;
            }

            set
            {
                if (this.canceled != value)
                {
                    this.canceled = value;
                    this.OnPropertyChanged("Canceled");
                }
            }
        }

        /// <summary>
        /// Text shown by pages such as the failed page; set from engine errors, MSI action
        /// messages, failed apply status and the newer-version case.
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    this.OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Applies an InstallFolder= argument from the command line to the install directory.
        /// </summary>
        private void ParseCommandLine()
        {
            // Each InstallFolder= argument, matched without regard to case, sets the install
            // directory, so the last one wins. Splitting into at most two parts keeps any later
            // '=' in the value, and Path.Combine resolves a relative value against the current
            // directory while a rooted value replaces it, e.g. InstallFolder=App run from C:\Temp
            // gives C:\Temp\App.
            string[] args = this.Command.GetCommandLineArgs();

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] pair = args[i].Split(new char[] { '=' }, 2);
                    this.InstallDirectory = System.IO.Path.Combine(Environment.CurrentDirectory, pair[1]);
                }
            }
        }

        #region ReadWriteVariablesToBundle

        public string ReadVariableFromBundle(string variableName)
        {
            // Returns the string variable, or an empty string when the engine indexer throws,
            // logging the exception message instead of passing the exception on.
            string result = string.Empty;

            try
            {
                string readMessage = string.Format("Getting variable '{0}' from the bundle.", variableName);
                this.Engine.Log(LogLevel.Debug, readMessage);

                result = this.Engine.StringVariables[variableName];
            }
            catch (Exception ex)
            {
                string failedToReadMessage = string.Format("The variable '{0}' does not exist in the bundle.\n{1}", variableName, ex.Message);
                this.Engine.Log(LogLevel.Error, failedToReadMessage);
            }

            return result;
        }

        /// <summary>
        /// Write variable to the bundle
        /// </summary>
        /// <param name="variableName">Name of variable.</param>
        /// <param name="variableValue">Value of variable.</param>
        /// <param name="hidePassword">set to hide variable value or password.</param>
        public void WriteVariableToBundle(string variableName, string variableValue, bool hidePassword = false)
        {
            // With hidePassword set, both the debug and the error log show a mask instead of the
            // value, but the real value is still written to the bundle.
            string logMessage = variableValue;
            if (hidePassword)
            {
                logMessage = "##########";
            }

            try
            {
                string writeMessage = string.Format("Writing variable '{0}' with the value '{1}' to the bundle.", variableName, logMessage);
                this.Engine.Log(LogLevel.Debug, writeMessage);

                this.Engine.StringVariables[variableName] = variableValue;
            }
            catch (Exception ex)
            {
                string failedToWriteMessage = string.Format("Error writing variable '{0}' with the value {1} to bundle.\n{2}", variableName, logMessage, ex.Message);
                this.Engine.Log(LogLevel.Error, failedToWriteMessage);
            }
        }

        #endregion


        #region BundleEvents

        /// <summary>
        /// Called when the Burn engine starts detection of the bundle.
        /// </summary>
        /// <param name="e">The <see cref="DetectBeginEventArgs">event arguments</see> for the detection.</param>
        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            // Installed at detect begin maps straight to Present or Absent; a downgrade can still
            // turn it into Newer later in DetectComplete.
            this.DetectState = e.Installed ? DetectionState.Present : DetectionState.Absent;
            // Cleared so an action from an earlier detection does not carry into this run.
            this.PlannedAction = LaunchAction.Unknown;
            // Same answer as most handlers: Cancel once the user canceled, otherwise let the
            // engine continue.
            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called whenever a related bundle matching the bundle upgrade code is
        /// detected.
        /// </summary>
        /// <param name="e"><see cref="DetectRelatedBundleEventArgs"/>
        /// indicating which related bundle was detected.</param>
        /// <remarks>
        /// Only called if <see cref="DetectBegin"/> returned
        /// <see cref="BurnResult.Ok"/> to denote the per-machine detection phase.
        /// </remarks>
        private void DetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            // Only downgrade relationships change state; other related operations are just
            // answered.
            if (e.Operation == RelatedOperation.Downgrade)
            {
                this.Downgrade = true;
            }

            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called after Burn has completed the per-machine detection phase for the entire chain.
        /// </summary>
        /// <param name="e"><see cref="DetectCompleteEventArgs"/> that contains the event data.</param>
        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Parsing first lets an InstallFolder argument take effect before any automatic plan
            // below.
            this.ParseCommandLine();
            // Entering Waiting shows a welcome page; the branches below may then plan at once or
            // mark failure.
            this.InstallState = InstallationState.Waiting;

            // An uninstall request is planned immediately, ahead of the status and .NET checks, in
            // any display mode.
            if (LaunchAction.Uninstall == this.Command.Action)
            {
                this.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for uninstall");
                AlvaDexBA.Plan(LaunchAction.Uninstall);
            }
            else if (LaunchAction.Modify == this.Command.Action)

            {
                // Modify is only recorded; the plan waits for a page command such as
                // ModifyCommand.
                this.PlannedAction = LaunchAction.Modify;
            }
            else if (Hresult.Succeeded(e.Status))
            {
                // The Burn condition is true when NETFRAMEWORK45 is unset or false, and this
                // branch stops the run before any plan.
                if (this.Engine.EvaluateCondition("NOT NETFRAMEWORK45"))
                {
                    string message = string.Format("{0} installer requires the .NET Framework 4.5 or greater.", this.ProductName);
                    this.Engine.Log(LogLevel.Verbose, message);

                    if (Display.Full == this.Command.Display)
                    {
                        // The message box and the window close run on the UI dispatcher, and
                        // Invoke blocks until the user dismisses the box; non-full runs skip the
                        // dialog and only log.
                        AlvaDexBA.Dispatcher.Invoke(
                            (Action)delegate()
                            {
                                MessageBox.Show(
                                    message,
                                    this.ProductName,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);

                                if (AlvaDexBA.View != null)
                                {
                                    AlvaDexBA.View.Close();
                                }
                            });
                    }

                    // Returning here also skips the command requery at the end of the method.
                    this.InstallState = InstallationState.Failed;
                    return;
                }
                else
                {
                    // The downgrade recorded by DetectedRelatedBundle becomes Newer, which
                    // CurrentPage shows as a failed page.
                    if (this.Downgrade)
                    {
                        this.DetectState = DetectionState.Newer;
                    }

                    // A layout action always plans layout; otherwise a non-full display plans the
                    // command-line action without user input, while a full UI waits for a page
                    // command.
                    if (LaunchAction.Layout == this.Command.Action)
                    {
                        AlvaDexBA.PlanLayout();
                    }
                    else if (Display.Full != this.Command.Display)
                    {
                        this.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                        AlvaDexBA.Plan(this.Command.Action);
                    }
                }
            }
            else
            {
                // A failed detection status goes straight to the failed page without setting a
                // message.
                this.InstallState = InstallationState.Failed;
            }

            // Asks WPF to re-query CanExecute on the commands now that the state has changed, run
            // through the dispatcher so it happens on the UI thread.
            AlvaDexBA.Dispatcher.Invoke((Action)CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// Called when the engine begins planning the installation of a package.
        /// </summary>
        private void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            // Skip the .NET Framework package named by MbaNetfxPackageId.
            if (this.Engine.StringVariables.Contains("MbaNetfxPackageId") && e.PackageId.Equals(this.Engine.StringVariables["MbaNetfxPackageId"], StringComparison.Ordinal))
            {
                // RequestState.None removes the package from this plan; the comparison is ordinal
                // and case-sensitive, and nothing is skipped when the variable is absent.
                e.State = RequestState.None;
            }

            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called when the engine has completed the planning phase.
        /// </summary>
        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (Hresult.Succeeded(e.Status))
            {
                // Remembering the state first lets a canceled apply fall back to it; Apply then
                // starts with the view window as its parent handle.
                this.PreApplyState = this.InstallState;
                this.InstallState = InstallationState.Applying;
                this.Engine.Apply(this.ViewWindowHandle);
            }
            else
            {
                this.InstallState = InstallationState.Failed;
            }
        }

        /// <summary>
        /// Called when the engine begins changing the machine state.
        /// </summary>
        /// <param name="e"><see cref="ApplyBeginEventArgs"/> Denotes the category of
        /// change being made.</param>
        /// <remarks>Not called if <see cref="DetectBegin"/> returned Failed for the
        /// condition section.</remarks>
        private void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            // Fresh counts give every package or container three download attempts in each apply.
            this.downloadRetries.Clear();
            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called when the engine begins verifying a package payload.
        /// </summary>
        /// <param name="e"><see cref="CacheAcquireBeginEventArgs"/> instance containing the event data.</param>
        private void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            this.cachePackageStart = DateTime.Now;
            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called when the engine progresses during the verification.
        /// </summary>
        /// <param name="e"><see cref="CacheAcquireProgressEventArgs"/> instance containing the event data.</param>
        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            // The lock serializes this check with the other handlers that lock this instance.
            lock (this)
            {
                e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
            }
        }

        /// <summary>
        /// Called when the engine completes verifying a package payload.
        /// </summary>
        /// <param name="e"><see cref="CacheAcquireCompleteEventArgs"/> instance containing the event data.</param>
        private void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called when the engine has finished verifying all packages.
        /// </summary>
        /// <param name="e"><see cref="CacheCompleteEventArgs"/> instance containing the event data.</param>
        private void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
            lock (this)
            {
            }
        }

        /// <summary>
        /// Called when the engine begins executing a package.
        /// </summary>
        /// <param name="e"><see cref="ExecutePackageBegin"/>
        /// that describes the execution.</param>
        private void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // MinValue marks a package the engine will not execute, so ExecutePackageComplete can
            // tell whether a start time was taken.
            this.executePackageStart = e.ShouldExecute ? DateTime.Now : DateTime.MinValue;
            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// Called when the engine has completed executing a package.
        /// </summary>
        /// <param name="e"><see cref="ExecutePackageCompleteEventArgs"/>
        /// that describes the execution result.</param>
        private void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // Resets the marker so the next package starts clean.
            if (DateTime.MinValue < this.executePackageStart)
            {
                this.executePackageStart = DateTime.MinValue;
            }

            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        private void Bootstrapper_ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            lock (this)
            {
                // Only ActionStart messages update the text. The message is split on ':' and the
                // fourth part kept, then split on '.' and the second piece used, e.g. 'Action
                // 10:20:30: CopyFiles. Copying new files' gives the part ' CopyFiles. Copying new
                // files' and ProgressMessage ' Copying new files'.
                if (InstallMessage.ActionStart == e.MessageType)
                {
                    this.Message = e.Message;
                    string[] messageParts = e.Message.Split(':');
                    string actionName = messageParts[3];
                    string[] actionInfo = actionName.Split('.');

                    // Blank text after the period leaves the previous progress message in place,
                    // though Message still changes.
                    if (!actionInfo[1].Trim().Equals(""))
                    {
                        this.ProgressMessage = actionInfo[1];
                    }
                }
                e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
            }
        }

        private void Bootstrapper_ExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                // PackageProgress uses integer division of the overall percentage by the phase
                // count, e.g. 75 with 2 phases gives 37; it relies on ApplyPhaseCount having
                // stored the count first.
                this.BundleProgress = e.OverallPercentage;
                this.PackageProgress = this.BundleProgress / this.progressPhases;

                // When the bundle runs embedded, the parent process receives both the package and
                // the overall percentage.
                if (AlvaDexBA.Model.Command.Display == Display.Embedded)
                {
                    AlvaDexBA.Model.Engine.SendEmbeddedProgress(e.ProgressPercentage, e.OverallPercentage);
                }

                e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
            }
        }

        /// <summary>
        /// This method gets called when we get progress messages back from the core.
        /// </summary>
        private void Bootstrapper_Progress(object sender, ProgressEventArgs e)
        {
            if (this.Canceled)
            {
                e.Result = BurnResult.Cancel;
            }

            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        /// <summary>
        /// This event can be used to provide a list of the target packages in the order they will be executed
        /// </summary>
        private void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            lock (this)
            {
                // Clearing at plan begin keeps order indexes from a previous plan out of this one.
                this.executingPackageOrderIndex.Clear();
            }

            e.Result = this.Canceled ? BurnResult.Cancel : BurnResult.Ok;
        }

        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            // Packages with no execute action get no index, so indexes count only packages that
            // will run, e.g. three planned packages where the second does nothing get 0 and 1.
            if (ActionState.None != e.Execute)
            {
                lock (this)
                {
                    this.executingPackageOrderIndex.Add(e.PackageId, this.executingPackageOrderIndex.Count);
                }
            }
        }

        private void ApplyPhaseCount(object sender, ApplyPhaseCountArgs e)
        {
            // Stored before execute progress arrives, where it serves as the divisor.
            this.progressPhases = e.PhaseCount;
        }

        #endregion

        #region Pages

        /// <summary>
        /// Each page getter creates its page on first read, hands it this model through Initialize
        /// and caches it with SetValue; when the stored value is null, the next read builds a new
        /// page.
        /// </summary>
        public LicenseValidationPage LicenseValidationPage
        {
            get
            {
                LicenseValidationPage licenseValidationPage = this.GetValue<LicenseValidationPage>("LicenseValidationPage");
                if (licenseValidationPage == null)
                {
                    licenseValidationPage = new LicenseValidationPage();
                    licenseValidationPage.Initialize(this);

                    this.SetValue<LicenseValidationPage>(licenseValidationPage, "LicenseValidationPage");
                }
                return licenseValidationPage;
            }
            set
            {
                this.SetValue<LicenseValidationPage>(value, "LicenseValidationPage");
            }
        }


        /// <summary>
        /// Cached under the key WaitingPage; CurrentPage builds its own WaitingPage instances
        /// rather than reading this one.
        /// </summary>
        public WaitingPage WaitingPage
        {
            get
            {
                WaitingPage waitingPage = this.GetValue<WaitingPage>("WaitingPage");
                if (waitingPage == null)
                {
                    waitingPage = new WaitingPage();
                    waitingPage.Initialize(this);
                    this.SetValue<WaitingPage>(waitingPage, "WaitingPage");
                }
                return waitingPage;
            }
            set
            {
                this.SetValue<WaitingPage>(value, "WaitingPage");
            }
        }

        public MaintenanceWelcomePage MaintenanceWelcomePage
        {
            get
            {
                MaintenanceWelcomePage maintenanceWelcomePage = this.GetValue<MaintenanceWelcomePage>("MaintenanceWelcomePage");
                if (maintenanceWelcomePage == null)
                {
                    maintenanceWelcomePage = new MaintenanceWelcomePage();
                    maintenanceWelcomePage.Initialize(this);
                    this.SetValue<MaintenanceWelcomePage>(maintenanceWelcomePage, "MaintenanceWelcomePage");
                }
                return maintenanceWelcomePage;
            }
            set
            {
                this.SetValue<MaintenanceWelcomePage>(value, "MaintenanceWelcomePage");
            }
        }


        /// <summary>
        /// Cached under the key InstallWelcomePage rather than the property name, unlike the other
        /// page properties.
        /// </summary>
        public InstallWelcomePage InstallWelcomePageView
        {
            get
            {
                InstallWelcomePage installWelcomePage = this.GetValue<InstallWelcomePage>("InstallWelcomePage");
                if (installWelcomePage == null)
                {
                    installWelcomePage = new InstallWelcomePage();
                    installWelcomePage.Initialize(this);

                    this.SetValue<InstallWelcomePage>(installWelcomePage, "InstallWelcomePage");
                }
                return installWelcomePage;
            }
            set
            {
                this.SetValue<InstallWelcomePage>(value, "InstallWelcomePage");
            }

        }


        public ProgressPage ProgressPageView
        {
            get
            {
                ProgressPage progressPage = this.GetValue<ProgressPage>("ProgressPageView");
                if (progressPage == null)
                {
                    progressPage = new ProgressPage();
                    progressPage.Initialize(this);

                    this.SetValue<ProgressPage>(progressPage, "ProgressPageView");
                }
                return progressPage;
            }
            set
            {
                this.SetValue<ProgressPage>(value, "ProgressPageView");
            }
        }

        /// <summary>
        /// Shown when ApplyComplete moves the state to Applied.
        /// </summary>
        public FinishPage FinishPageView
        {
            get
            {
                FinishPage finishPage = this.GetValue<FinishPage>("FinishPageView");
                if (finishPage == null)
                {
                    finishPage = new FinishPage();
                    finishPage.Initialize(this);

                    this.SetValue<FinishPage>(finishPage, "FinishPageView");
                }
                return finishPage;
            }
            set
            {
                this.SetValue<FinishPage>(value, "FinishPageView");
            }
        }

        /// <summary>
        /// Shared by the Failed state and the newer-version case in CurrentPage.
        /// </summary>
        public FailedPage FailedPageView
        {
            get
            {
                FailedPage failedPage = this.GetValue<FailedPage>("FailedPageView");
                if (failedPage == null)
                {
                    failedPage = new FailedPage();
                    failedPage.Initialize(this);

                    this.SetValue<FailedPage>(failedPage, "FailedPageView");
                }
                return failedPage;
            }
            set
            {
                this.SetValue<FailedPage>(value, "FailedPageView");
            }
        }
        #endregion




        /// <summary>
        /// Sets the state to cancel and signal the UI thread.
        /// </summary>
        private void Cancel()
        {
            // Writes the field without notification; the engine learns of it at its next callback,
            // since the handlers answer Cancel while this is set.
            this.canceled = true;
        }

        /// <summary>
        /// Shows a dialog prompting the user to close the UI.
        /// </summary>
        private void Close()
        {
            // Check with the user if they really want to close the app.

            if (MessageBoxResult.Yes == MessageBox.Show("Are you sure you want to exit?", "Confirm", MessageBoxButton.YesNo))
            {
                // BeginInvoke queues the close on the UI dispatcher and returns at once; answering
                // No leaves the window open.
                AlvaDexBA.Dispatcher.BeginInvoke((Action)AlvaDexBA.View.Close);
            }
        }

        /// <summary>
        /// Called when UI is complete.
        /// </summary>
        private void Finished()
        {
            // Closes without asking for confirmation, unlike Close.
            AlvaDexBA.Dispatcher.BeginInvoke((Action)AlvaDexBA.View.Close);
        }

        /// <summary>
        /// Plans the modify action.
        /// </summary>
        private void Modify()
        {
            // Modify, Repair and Uninstall each hand their action to AlvaDexBA.Plan; PlanComplete
            // then starts the apply.
            AlvaDexBA.Plan(LaunchAction.Modify);
        }

        /// <summary>
        /// Plans the repair action.
        /// </summary>
        private void Repair()
        {
            AlvaDexBA.Plan(LaunchAction.Repair);
        }

        /// <summary>
        /// Plans the uninstallation of the product.
        /// </summary>
        private void Uninstall()
        {
            AlvaDexBA.Plan(LaunchAction.Uninstall);
        }

        /// <summary>
        /// Moves the UI to the next page.
        /// </summary>
        private void NextPage()
        {
            // In Waiting, the install welcome page leads to licensing when a custom license is
            // required; any other page in Waiting, including the maintenance page, plans Install.
            // From Licensing, Next plans Install, and from other states it plans Unknown.
            switch (this.InstallState)
            {
                case InstallationState.Waiting:
                    // Reading CurrentPage re-runs its getter, which may create the page.
                    IVisualPageContent content = this.CurrentPage as IVisualPageContent;

                    if (content != null)
                    {
                        switch (content.PageName)
                        {
                            case "InstallWelcomePage":
                                if (AlvaDexBA.Configuration.RequireCustomLicense)
                                {
                                    this.InstallState = InstallationState.Licensing;
                                    return;
                                }
                                break;
                        }
                    }

                    AlvaDexBA.Plan(LaunchAction.Install);
                    return;
                case InstallationState.Licensing:
                    AlvaDexBA.Plan(LaunchAction.Install);
                    return;
                default:
                    AlvaDexBA.Plan(LaunchAction.Unknown);
                    return;
            }
        }

        /// <summary>
        /// Moves the UI back to a logical previous page in the path.
        /// </summary>
        private void PreviousPage()
        {
            // Only the license page has a way back, and only while a custom license is required;
            // other pages do nothing.
            IVisualPageContent content = this.CurrentPage as IVisualPageContent;
            if (null != content)
            {
                switch (content.PageName)
                {
                    case "LicenseValidationPage":
                        if (AlvaDexBA.Configuration.RequireCustomLicense)
                        {
                            this.InstallState = InstallationState.Waiting;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        #region Provide Custom Error Handling

        /// <summary>
        /// This method will be called any time the bootstrapper engine encounters an error
        /// </summary>
        private void ExecuteError(object sender, ErrorEventArgs e)
        {
            lock (this)
            {
                // Error 1223 during apply drops the run back to the page shown before Applying and
                // leaves e.Result untouched; ApplyComplete then finds InstallState equal to
                // PreApplyState and skips the finish or failed page.
                if (InstallationState.Applying == this.InstallState && 1223 == e.ErrorCode)
                {
                    this.InstallState = this.PreApplyState;
                    return;
                }

                // Stored before the display check so the failed page can show it, even in runs
                // where no dialog appears.
                this.Message = e.ErrorMessage;

                if (Display.Full == this.Command.Display)
                {
                    // Authentication errors are answered with TryAgain without showing a dialog.
                    if (ErrorType.HttpServerAuthentication == e.ErrorType || ErrorType.HttpProxyAuthentication == e.ErrorType)
                    {
                        e.Result = BurnResult.TryAgain;
                    }
                    else
                    {
                        MessageBoxButton msgbox = MessageBoxButton.OK;

                        // The low four bits of UIHint pick the buttons: 0 OK, 1 OK/Cancel, 3
                        // Yes/No/Cancel, 4 Yes/No; any other value keeps OK.
                        switch (e.UIHint & 0xF)
                        {
                            case 0:
                                msgbox = MessageBoxButton.OK;
                                break;
                            case 1:
                                msgbox = MessageBoxButton.OKCancel;
                                break;
                            case 3:
                                msgbox = MessageBoxButton.YesNoCancel;
                                break;
                            case 4:
                                msgbox = MessageBoxButton.YesNo;
                                break;
                        }

                        MessageBoxResult result = MessageBoxResult.None;
                        // Invoke runs the dialog on the view's dispatcher and blocks until it
                        // closes, so result is set when the lines below read it.
                        AlvaDexBA.View.Dispatcher.Invoke(
                            (Action)delegate()
                            {
                                result = MessageBox.Show(AlvaDexBA.View, e.ErrorMessage, this.ProductName + " Installer", msgbox, MessageBoxImage.Error);
                            });

                        // An elevation error while a custom license is required returns the state
                        // to Waiting and closes the window without passing the dialog answer back.
                        if (e.ErrorType == ErrorType.Elevate && AlvaDexBA.Configuration.RequireCustomLicense)
                        {
                            this.InstallState = InstallationState.Waiting;
                            this.Finished();
                            return;
                        }
                        
                        // Pass the user's answer back only when the buttons match the UI hint.
                        if ((int)msgbox == (e.UIHint & 0xF))
                        {
                            // The WPF answer is cast by number; with hint 2, msgbox stays OK (0),
                            // the check fails, and e.Result is left as it was.
                            e.Result = (BurnResult)result;
                        }
                    }
                }
            }
        }
        #endregion

        #region Downloads Retry

        /// <summary>
        /// Every time a source is about to be downloaded this event is called.  
        /// We set a retry count of 3 before claiming we were not successful in getting a valid file.  
        /// </summary>
        private void ResolveSource(object sender, ResolveSourceEventArgs e)
        {
            // Counts attempts per package or container id: the first call stores 1 and sees 0, and
            // the fourth sees 3, so Download is answered at most three times. Once the count
            // reaches three, or no download source exists, Ok is answered instead.
            int retryCount = 0;
            if (this.downloadRetries.TryGetValue(e.PackageOrContainerId, out retryCount))
            {
                this.downloadRetries[e.PackageOrContainerId] = retryCount + 1;
            }
            else
            {
                this.downloadRetries[e.PackageOrContainerId] = 1;
            }

            e.Result = ((retryCount < 3) && !String.IsNullOrEmpty(e.DownloadSource)) ? BurnResult.Download : BurnResult.Ok;
        }

        #endregion


        /// <summary>
        /// This method will get fired when the Burn engine has completed
        /// installing the packages that we have told it to install.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // Keeps the raw status, and moves to Applied or Failed unless ExecuteError has already
            // restored PreApplyState.
            this.Result = e.Status;
            if (this.InstallState != this.PreApplyState)
            {
                this.InstallState = Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;

                if (this.InstallState == InstallationState.Failed)
                {
                    // The status is formatted as a signed decimal int, not as hex.
                    this.Message = string.Format("An error occured ({0})", e.Status);
                }
            }

            // Non-full runs end without user input: passive closes the view, while every other
            // non-full mode shuts down the dispatcher directly.
            if (Display.Full != this.Command.Display)
            {
                if (Display.Passive == this.Command.Display)
                {
                    this.Engine.Log(LogLevel.Verbose, "Automatically closing the window for non-interactive install");
                    AlvaDexBA.Dispatcher.BeginInvoke((Action)AlvaDexBA.View.Close);
                }
                else
                {
                    AlvaDexBA.Dispatcher.InvokeShutdown();
                }
            }
            else if (Hresult.Succeeded(e.Status) && LaunchAction.UpdateReplace == this.PlannedAction)
            {
                // After a successful UpdateReplace, a full UI closes on its own instead of waiting
                // on the finish page.
                this.Engine.Log(LogLevel.Verbose, "Automatically closing the window since update successful.");
                AlvaDexBA.Dispatcher.BeginInvoke((Action)AlvaDexBA.View.Close);
            }
            else
            {
                // Otherwise commands are re-queried so buttons on the shown page re-evaluate
                // whether they are enabled.
                AlvaDexBA.Dispatcher.Invoke((Action)CommandManager.InvalidateRequerySuggested);
            }
        }
    }
}
