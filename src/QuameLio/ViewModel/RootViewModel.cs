/*
 * Drives an installer's user interface from the WiX Burn bootstrapper engine. The constructor
 * subscribes to the engine's detect, plan, apply, error and source-resolution events, and each
 * handler updates State, UpdateState and the package request states held on the shared Model.
 * Detection runs from DetectBegin through the update check and per-package detection to
 * DetectComplete, which either plans on its own (uninstall, layout, non-full display) or leaves
 * the choice to the user on HomeView. PlanComplete records the pre-apply state and starts Apply,
 * and ApplyComplete turns the outcome into Applied or Failed, then closes or navigates depending
 * on display mode. Instances must come from Create, so that the generated DevExpress POCO subclass
 * raises change notifications for the virtual properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using QuameLio;
using QuameLio.Model;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DevExpress.Mvvm.UI;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Newtonsoft.Json;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class RootViewModel
    {
        /// <summary>
        /// When true, ExecuteError answers every engine error with Cancel, and StatusMessage
        /// reports "Canceled" instead of a failure text for the Failed state.
        /// </summary>
        public virtual bool Canceled { get; set; }

        public void Cancel()
        {
        }

        /// <summary>
        /// Refuses to close the window while State is Applying, so the window stays open until
        /// ApplyComplete moves State away from Applying.
        /// </summary>
        public void Close()
        {
            if (this.State != InstallationState.Applying)
            {
                PellaVelBootApp.View.Close();
            }
        }

        public static RootViewModel Create()
        {
            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Creating RootViewModel");
            // The protected constructor is reachable only from inside the class, so this lambda is
            // the only way to build one; ViewModelSource returns the generated subclass whose
            // virtual properties notify the view.
            return ViewModelSource.Create<RootViewModel>(() => new RootViewModel());
        }

        /// <summary>
        /// Set by DetectedRelatedBundle when a related bundle reports a downgrade, and read by
        /// DetectComplete to switch State to DetectedNewer.
        /// </summary>
        public virtual bool Downgrade { get; set; }

        public virtual string ErrorMessage { get; set; }

        /// <summary>
        /// True for both Passive and Full display and false for every other display value, so
        /// passive runs still navigate through the views even though they take no user input.
        /// </summary>
        public bool InDisplayMode
        {
            get
            {
                if (PellaVelBootApp.Model.Command.Display != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive)
                {
                    return (PellaVelBootApp.Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full);
                }
                return true;
            }
        }

        public virtual string InstallDirectory
        {
            get
            {
                return PellaVelBootApp.Model.InstallDirectory;
            }
            set
            {
                PellaVelBootApp.Model.InstallDirectory = value;
            }
        }

        /// <summary>
        /// Resolved from the view's attached services on every access instead of being cached, so
        /// it reflects whatever service the view has registered at the time of the call.
        /// </summary>
        private INavigationService NavigationService
        {
            get
            {
                return this.GetService<INavigationService>();
            }
        }

        public virtual void OnViewLoaded()
        {
            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "RootViewModel Loaded Begin");
            // Points view lookup at the assembly that holds RootView, so the string names passed
            // to Navigate, such as "InitializingView", resolve to view types in that assembly.
            ViewLocator.Default = new ViewLocator(new Assembly[] { typeof(QuameLio.View.RootView).Assembly });

            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Navigating to InitializingView");
            if (this.InDisplayMode)
            {
                // Uninstall skips the initializing view here because DetectComplete navigates
                // straight to InstallProgressView and plans the uninstall without user input.
                if (PellaVelBootApp.Model.Command.Action != LaunchAction.Uninstall)
                {
                    this.NavigationService.Navigate("InitializingView", null, this);
                }
            }
        }

        /// <summary>
        /// Snapshot of State taken in PlanComplete just before Apply. A user-cancel error restores
        /// it, and ApplyComplete compares against it to decide whether to overwrite State.
        /// </summary>
        public virtual InstallationState PreApplyState { get; set; }

        public virtual string StartupStatus { get; set; }

        /// <summary>
        /// The installation lifecycle driven by the engine handlers: a detected state, then
        /// Applying, then Applied or Failed. StatusMessage derives its text from it.
        /// </summary>
        public virtual InstallationState State { get; set; }

        public string Copyright
        {
            get
            {
                // The end year comes from the clock on every read, so the text changes with the
                // year the installer runs, not the year it was built.
                return "Copyright © 2006-" + DateTime.Now.Year.ToString();
            }
        }

        public virtual string StatusMessage
        {
            get
            {
                switch (this.State)
                {
                    case InstallationState.Initializing:
                        return "Initializing...";
                    case InstallationState.DetectedPresent:
                        return "Installed";
                    case InstallationState.DetectedNewer:
                        return "Newer version installed";
                    case InstallationState.DetectedAbsent:
                        return "Not installed";
                    case InstallationState.Applying:
                        // The Applying and Applied texts depend on the action that was planned; an
                        // action with no case here, such as Unknown, breaks out and yields
                        // "Unexpected action state".
                        switch (PellaVelBootApp.Model.PlannedAction)
                        {
                            case LaunchAction.Install:
                                return "Installing...";
                            case LaunchAction.Repair:
                                return "Repairing...";
                            case LaunchAction.Uninstall:
                                return "Uninstalling...";
                            case LaunchAction.UpdateReplace:
                            case LaunchAction.UpdateReplaceEmbedded:
                                return "Updating...";
                            case LaunchAction.Modify:
                                return "Modifying...";
                            case LaunchAction.Layout:
                                return "Downloading for Layout...";
                        }
                        break;
                    case InstallationState.Applied:
                        switch (PellaVelBootApp.Model.PlannedAction)
                        {
                            case LaunchAction.Install:
                                return "Successfully Installed";
                            case LaunchAction.Repair:
                                return "Successfully Repaired";
                            case LaunchAction.Uninstall:
                                return "Successfully Uninstalled";
                            case LaunchAction.UpdateReplace:
                            case LaunchAction.UpdateReplaceEmbedded:
                                return "Successfully Updated";
                            case LaunchAction.Modify:
                                return "Successfully Modified";
                            case LaunchAction.Layout:
                                return "Layout Successfully";
                        }
                        break;
                    case InstallationState.Failed:
                        // Cancellation takes priority over the planned action, so a canceled run
                        // reads "Canceled" whatever was being attempted.
                        if (this.Canceled)
                        {
                            return "Canceled";
                        }
                        // PlannedAction is reset to Unknown at every DetectBegin, so a failure
                        // before any plan, for example a failed detect, falls through to
                        // "Unexpected failure".
                        if (PellaVelBootApp.Model.PlannedAction != LaunchAction.Unknown)
                        {
                            switch (PellaVelBootApp.Model.PlannedAction)
                            {
                                case LaunchAction.Install:
                                    return "Failed to install";
                                case LaunchAction.Repair:
                                    return "Failed to repair";
                                case LaunchAction.Uninstall:
                                    return "Failed to uninstall";
                                case LaunchAction.UpdateReplace:
                                case LaunchAction.UpdateReplaceEmbedded:
                                    return "Failed to update";
                                case LaunchAction.Modify:
                                    return "Failed to modify";
                                case LaunchAction.Layout:
                                    return "Failed to Layout";
                            }
                            break;
                        }
                        return "Unexpected failure";
                    default:
                        return "Unknown view model state";
                }
                return "Unexpected action state";
            }
        }

        public virtual UpdateState UpdateState { get; set; }

        public IntPtr ViewWindowHandle { get; set; }

        // Event handlers
        #region Begin Event Handlers
        protected RootViewModel()
        {
            // All engine subscriptions are made here, once per instance, so every event that the
            // engine raises after construction reaches these handlers. Creating a second view
            // model would subscribe a second set.
            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Initializing event handlers for Burn");
            PellaVelBootApp.Model.Bootstrapper.DetectBegin += DetectBegin;
            PellaVelBootApp.Model.Bootstrapper.DetectComplete += DetectComplete;
            PellaVelBootApp.Model.Bootstrapper.DetectPackageBegin += DetectPackageBegin;
            PellaVelBootApp.Model.Bootstrapper.DetectPackageComplete += DetectPackageComplete;
            PellaVelBootApp.Model.Bootstrapper.DetectRelatedMsiPackage += DetectRelatedMsiPackage;
            PellaVelBootApp.Model.Bootstrapper.PlanPackageBegin += PlanPackageBegin;
            PellaVelBootApp.Model.Bootstrapper.PlanComplete += PlanComplete;
            PellaVelBootApp.Model.Bootstrapper.ApplyComplete += ApplyComplete;
            // The retry table must exist before the first ResolveSource event, because that
            // handler reads and writes it without a null check.
            this.downloadRetries = new Dictionary<string, int>();
            PellaVelBootApp.Model.Bootstrapper.DetectRelatedBundle += DetectedRelatedBundle;
            PellaVelBootApp.Model.Bootstrapper.Error += ExecuteError;
            PellaVelBootApp.Model.Bootstrapper.ApplyBegin += ApplyBegin;
            PellaVelBootApp.Model.Bootstrapper.CacheAcquireBegin += CacheAcquireBegin;
            PellaVelBootApp.Model.Bootstrapper.CacheAcquireComplete += CacheAcquireComplete;
            PellaVelBootApp.Model.Bootstrapper.ExecutePackageBegin += ExecutePackageBegin;
            PellaVelBootApp.Model.Bootstrapper.ExecutePackageComplete += ExecutePackageComplete;
            PellaVelBootApp.Model.Bootstrapper.ResolveSource += ResolveSource;
            PellaVelBootApp.Model.Bootstrapper.DetectUpdateBegin += DetectUpdateBegin;
            PellaVelBootApp.Model.Bootstrapper.DetectUpdateComplete += DetectUpdateComplete;
            // Initializing is the starting value that DetectUpdateComplete later turns into
            // Unknown if no update check changed it.
            this.UpdateState = UpdateState.Initializing;
        }

        #region DetectBegin

        void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            // Runs at the start of every detection pass, including the second pass that
            // DetectUpdateComplete triggers, so the planned action is cleared again each time.
            this.State = e.Installed ? InstallationState.DetectedPresent : InstallationState.DetectedAbsent;
            PellaVelBootApp.Model.PlannedAction = LaunchAction.Unknown;
        }
        #endregion

        #region DetectUpdate

        void DetectUpdateBegin(object sender, DetectUpdateBeginEventArgs e)
        {
            // Skips the update check once a previous pass marked it Failed, which stops the
            // re-detect from repeating the failing check. The check also runs only in Full display
            // and never for uninstall.
            if (UpdateState.Failed != this.UpdateState && PellaVelBootApp.Model.Command.Action != LaunchAction.Uninstall)
            {
                if (PellaVelBootApp.Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full)
                {
                    this.UpdateState = UpdateState.Checking;
                    this.StartupStatus = "Check for Newer Version of Installer";
                    // CheckForUpdate makes a blocking web request, so the engine waits in this
                    // handler until the request finishes or fails.
                    this.CheckForUpdate(e.UpdateLocation);
                }
            }
        }

        void DetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs e)
        {
            // A negative HRESULT status means the engine could not process the update. The state
            // becomes Failed and detection runs again, and in that second pass DetectUpdateBegin
            // skips the check because of the Failed state.
            if (UpdateState.Failed != this.UpdateState && 0 > e.Status)
            {
                this.UpdateState = UpdateState.Failed;
                PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, string.Format(CultureInfo.CurrentCulture, "Failed to locate an update, status of 0x{0:X8}. Re-detecting with updates disabled.", e.Status));
                PellaVelBootApp.Model.Engine.Detect();
            }
            else if (PellaVelBootApp.Model.Command.Action == LaunchAction.Uninstall || UpdateState.Initializing == this.UpdateState || UpdateState.Checking == this.UpdateState)
            {
                this.UpdateState = UpdateState.Unknown;
            }
        }
        #endregion

        #region DetectComplete

        void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            // Runs on every detection pass, so a re-detect applies the InstallFolder argument and
            // the package selection again.
            ParseCommandLine();

            // Uninstall never waits for user input: it shows progress when a window is visible and
            // plans immediately, bypassing the framework check and HomeView.
            if (PellaVelBootApp.Model.Command.Action == LaunchAction.Uninstall)
            {
                PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for uninstall");
                if (this.InDisplayMode)
                {
                    this.NavigationService.Navigate("InstallProgressView", null, this);
                }
                PellaVelBootApp.Plan(LaunchAction.Uninstall);
                return;
            }
            else if (e.Status >= 0)
            {
                // Evaluated as an engine condition over a bundle variable; when it is true,
                // detection is treated as failed and the method returns before any plan or
                // HomeView navigation.
                if (PellaVelBootApp.Model.Engine.EvaluateCondition("NETFRAMEWORK35_SP_LEVEL < 1"))
                {
                    string message = QuameLio.Properties.Resources.DOTNETFrameworkMissingMessage;
                    PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, message);
                    if (PellaVelBootApp.Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full)
                    {
                        // Invoke marshals the message box and the window close onto the UI
                        // dispatcher thread and blocks this handler until the user dismisses the
                        // box.
                        PellaVelBootApp.Dispatcher.Invoke(new Action(() =>
                        {
                            System.Windows.MessageBox.Show(message, "PELLAVEL", MessageBoxButton.OK, MessageBoxImage.Hand);
                            if (PellaVelBootApp.View != null)
                            {
                                PellaVelBootApp.View.Close();
                            }
                        }));
                    }

                    this.State = InstallationState.Failed;
                    return;
                }

                // A downgrade overrides the present or absent state that DetectBegin set, so the
                // view can show that a newer version is installed.
                if (this.Downgrade)
                {
                    this.State = InstallationState.DetectedNewer;
                }

                if (PellaVelBootApp.Model.Command.Action == LaunchAction.Layout)
                {
                    PellaVelBootApp.PlanLayout();
                }
                else if (PellaVelBootApp.Model.Command.Display != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full)
                {
                    PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                    PellaVelBootApp.Plan(PellaVelBootApp.Model.Command.Action);
                }
            }
            else
            {
                // A negative detect status also leads to HomeView in display mode, where
                // StatusMessage shows a failure text.
                this.State = InstallationState.Failed;
            }

            if (this.InDisplayMode)
            {
                this.NavigationService.Navigate("HomeView", null, this);
            }
        }
        #endregion

        #region DetectedRelatedBundle

        void DetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            if (RelatedOperation.Downgrade == e.Operation)
            {
                this.Downgrade = true;
            }
        }
        #endregion

        #region DetectPackageBegin
        void DetectPackageBegin(object sender, DetectPackageBeginEventArgs e)
        {
        }
        #endregion

        #region DetectPackageComplete

        /// <summary>
        /// Packages already claimed by DetectRelatedMsiPackage keep the Present state it set. For
        /// the rest, the request defaults to Present when the package is installed or marked vital,
        /// so an absent non-vital package gets None and an absent vital one gets Present.
        /// </summary>
        void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // Matching is by exact package id; a detected package that is not in the model's list
            // is ignored.
            Package package = PellaVelBootApp.Model.Packages.Find(delegate(Package f)
                           {
                               return f.PackageId == e.PackageId;
                           });
            if (package != null && !package.PreviousVersionFound)
            {
                package.State = e.State;
                package.RequestState = e.State == PackageState.Present || package.ApplicationData.Vital ?
                    RequestState.Present : RequestState.None;
            }
        }
        #endregion

        #region DetectRelatedMsiPackage

        /// <summary>
        /// A related MSI, such as an older version of the package, marks it as present and
        /// requested, and PreviousVersionFound stops DetectPackageComplete from overwriting that
        /// when the related event arrives before the package's completion.
        /// </summary>
        void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            Package package = PellaVelBootApp.Model.Packages.Find(delegate(Package f)
                           {
                               return f.PackageId == e.PackageId;
                           });
            if (package != null)
            {
                package.PreviousVersionFound = true;
                package.State = PackageState.Present;
                package.RequestState = RequestState.Present;
            }
        }
        #endregion

        #region PlanPackageBegin

        void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            // Only install, modify and repair take their package requests from the model; other
            // planned actions, such as uninstall or layout, keep the state the engine proposed.
            if (PellaVelBootApp.Model.PlannedAction == LaunchAction.Install ||
                    PellaVelBootApp.Model.PlannedAction == LaunchAction.Modify ||
                    PellaVelBootApp.Model.PlannedAction == LaunchAction.Repair)
            {
                Package package = PellaVelBootApp.Model.Packages.Find(delegate(Package f)
                                {
                                    return f.PackageId == e.PackageId;
                                });
                if (package != null)
                {
                    if (PellaVelBootApp.Model.PlannedAction == LaunchAction.Repair)
                    {
                        // Repair reinstalls only packages that were requested present, for example
                        // a package with RequestState Present is planned as Repair and any other
                        // package as None.
                        e.State = package.RequestState == RequestState.Present ? RequestState.Repair : RequestState.None;
                    }
                    else
                    {
                        e.State = package.RequestState;
                    }
                }
            }

            // Runs after the model-driven choice above, so the NETFX package is planned as None
            // for every action, whatever the model requested.
            if (PellaVelBootApp.Model.Engine.StringVariables.Contains("MbaNetfxPackageId") && e.PackageId.Equals(PellaVelBootApp.Model.Engine.StringVariables["MbaNetfxPackageId"], StringComparison.Ordinal))
            {
                // If the MBA has managed to get this far and the package Id is the NETFX package then NETFX must be installed since MSI-based chainers will never get this far.
                e.State = RequestState.None;
            }
        }
        #endregion

        #region PlanComplete

        void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (e.Status >= 0)
            {
                    // Recording the state before switching to Applying lets a user-cancel error
                    // and ApplyComplete tell whether the apply changed anything.
                    this.PreApplyState = this.State;
                    this.State = InstallationState.Applying;
                    // The window handle is handed to the engine for the apply and keeps its
                    // default value unless the view has set it beforehand.
                    PellaVelBootApp.Model.Engine.Apply(this.ViewWindowHandle);
            }
            else
            {
                this.State = InstallationState.Failed;
            }
        }
        #endregion

        #region ApplyComplete

        void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // The raw engine status is kept on the model before any window handling, so it is
            // available however this run then closes.
            PellaVelBootApp.Model.Result = e.Status;

            if (PellaVelBootApp.Model.Command.Display != Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full)
            {
                // Passive closes the window asynchronously on the UI thread; other non-full modes,
                // which show no window to close, stop the dispatcher loop instead.
                if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Passive == PellaVelBootApp.Model.Command.Display)
                {
                    PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Automatically closing the window for non-interactive install");
                    PellaVelBootApp.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        PellaVelBootApp.View.Close();
                    }));
                }
                else
                {
                    PellaVelBootApp.Dispatcher.InvokeShutdown();
                }
            }
            else if (PellaVelBootApp.Model.Result >= 0 && LaunchAction.UpdateReplace == PellaVelBootApp.Model.PlannedAction)
            {
                PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, "Automatically closing the window since update successful.");
                PellaVelBootApp.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PellaVelBootApp.View.Close();
                }));
            }

            // When a user cancel restored State to PreApplyState, the state is left as it was
            // before the apply. For example, with PreApplyState DetectedAbsent a canceled install
            // stays DetectedAbsent instead of becoming Failed.
            if (this.State != this.PreApplyState)
            {
                this.State = e.Status >= 0 ? InstallationState.Applied : InstallationState.Failed;
            }

            if (this.InDisplayMode)
            {
                this.NavigationService.Navigate("InstallFinishView", null, this);
            }
        }
        #endregion

        #region ExecutePackageBegin
        void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // DateTime.MinValue marks a package that will not execute, and ExecutePackageComplete
            // treats that value as not running.
            executePackageStart = e.ShouldExecute ? DateTime.Now : DateTime.MinValue;
        }
        #endregion

        #region ExecutePackageComplete
        void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            if (DateTime.MinValue < executePackageStart)
            {
                executePackageStart = DateTime.MinValue;
            }
        }
        #endregion

        #region ApplyBegin

        void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            // Clears the per-package download counts, so each apply starts with a fresh budget of
            // download attempts in ResolveSource.
            this.downloadRetries.Clear();
            if (this.InDisplayMode)
            {
                this.NavigationService.Navigate("InstallProgressView", null, this);
            }
        }
        #endregion

        #region CacheAcquireBegin
        void CacheAcquireBegin(object sender, CacheAcquireBeginEventArgs e)
        {
            // Time at which the latest cache acquisition began.
            cachePackageStart = DateTime.Now;
        }
        #endregion

        #region CacheAcquireComplete

        void CacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
        }
        #endregion

        #region ExecuteError

        void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            // The lock makes concurrent error callbacks wait for each other, so only one error box
            // is shown at a time.
            lock (this)
            {
                if (this.Canceled)
                {
                    // Mark status as cancel and allow Burn to exit the application normally
                    e.Result = Result.Cancel;
                }
                else if (InstallationState.Applying == this.State && (int)Error.UserCancelled == e.ErrorCode)
                {
                    this.State = this.PreApplyState;
                }
                else if (PellaVelBootApp.Model.Command.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full)
                {
                    // Proxy and server authentication errors are retried without showing a message
                    // box.
                    if (Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorType.HttpServerAuthentication == e.ErrorType ||
                        Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorType.HttpProxyAuthentication == e.ErrorType)
                    {
                        e.Result = Result.TryAgain;
                    }
                    else
                    {
                        MessageBoxButton msgbox = MessageBoxButton.OK;
                        // The low four bits of the hint select the buttons, and the cases match
                        // the numeric values of WPF's MessageBoxButton (OK 0, OKCancel 1,
                        // YesNoCancel 3, YesNo 4). Any other value keeps a plain OK box.
                        switch (e.UIHint & 0x0f)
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
                        PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, e.ErrorMessage);
                        this.ErrorMessage = e.ErrorMessage;
                        // Invoke blocks this engine callback until the user closes the box, so
                        // result holds the button pressed when the next line runs.
                        PellaVelBootApp.View.Dispatcher.Invoke(new Action(() =>
                            result = MessageBox.Show(PellaVelBootApp.View, e.ErrorMessage, "PELLAVEL", msgbox, MessageBoxImage.Error)
                            ));
                        // The answer is passed back only when the hint was one of the mapped
                        // button sets. For example, a hint whose low bits are 2 shows an OK box, 2
                        // differs from 0, and the engine keeps its own e.Result.
                        if ((e.UIHint & 0x0f) == (int)msgbox)
                        {
                            // The cast carries the numeric value of the pressed button straight
                            // into the engine's Result enumeration.
                            e.Result = (Result)result;
                        }
                    }
                }
            }
        }
        #endregion

        #region ResolveSource

        void ResolveSource(object sender, ResolveSourceEventArgs e)
        {
            int retries = 0;
            // TryGetValue leaves retries at zero for an id not seen since the last ApplyBegin, so
            // the first call counts as attempt zero.
            this.downloadRetries.TryGetValue(e.PackageOrContainerId, out retries);
            // Counts are kept per package or container, not per payload, so all payloads of one
            // package share a single budget.
            this.downloadRetries[e.PackageOrContainerId] = retries + 1;
            // Allows three download attempts while a download URL exists: calls with retries 0, 1
            // and 2 get Download, and the fourth call, with retries 3, gets Ok. The same happens
            // at once when the URL is empty.
            e.Result = retries < 3 && !string.IsNullOrEmpty(e.DownloadSource) ? Result.Download : Result.Ok;
            PellaVelBootApp.Model.Engine.Log(LogLevel.Verbose, string.Format("Resolving Source for {0}. Url: {1} Local: {2} Result: {3}", e.PayloadId, e.DownloadSource, e.LocalSource, e.Result));
            // Sets Download again under the same retry and URL limits when the local source file
            // is missing.
            if (retries < 3 && !File.Exists(e.LocalSource) && !string.IsNullOrEmpty(e.DownloadSource))
            {
                e.Result = Result.Download;
            }
        }
        #endregion

        #region Private Helpers

        private void ParseCommandLine()
        {
            string[] args = PellaVelBootApp.Model.Command.GetCommandLineArgs();
            for (int i = 0; i < args.Length; ++i)
            {
                // The prefix match ignores case, so "installfolder=" is accepted too; when the
                // argument appears more than once, the last one wins.
                if (args[i].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Splitting into at most two parts keeps any later '=' inside the value.
                    string[] tokens = args[i].Split(new char[] { '=' }, 2);
                    // Path.Combine resolves a relative value against the current directory and
                    // returns a rooted value as is: with current directory C:\Work, "Apps\X" gives
                    // C:\Work\Apps\X and "D:\X" gives D:\X. An empty value gives the current
                    // directory itself.
                    this.InstallDirectory = Path.Combine(Environment.CurrentDirectory, tokens[1]);
                }
            }
            CommandLinePackageSelector commandLinePackageSelector = new CommandLinePackageSelector();
            // Receives every argument, including InstallFolder, together with the model's package
            // list.
            commandLinePackageSelector.SelectPackages(args, PellaVelBootApp.Model.Packages);
        }
        #endregion

        #region CheckForUpdate
        private void CheckForUpdate(string feedurl)
        {
            bool success = false;
            HttpWebResponse response = null;
            try
            {
                // The feed URL is used as a composite format string: {0} becomes "true" or "false"
                // for the pre-release flag and {1} becomes the product version. A malformed
                // pattern throws FormatException, which ends up as a failed check.
                string uri = string.Format(
                    CultureInfo.InvariantCulture, feedurl, PellaVelBootApp.Model.IsPreReleaseVersion.ToString().ToLowerInvariant(), PellaVelBootApp.Model.ProductVersion);
                response = PellaVelBootApp.Model.CreateWebRequest(uri).GetResponse() as HttpWebResponse;

                // Any response other than 200 leaves success false, so the check is reported as
                // Failed below.
                if (HttpStatusCode.OK == response.StatusCode)
                {
                    StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                    UpdateInfo ui = JsonConvert.DeserializeObject<UpdateInfo>(reader.ReadToEnd());
                    response.Close();
                    reader.Close();

                    // ignore updates that don't differ
                    if (null == ui || ui.Version == PellaVelBootApp.Model.ProductVersion)
                    {
                        // Clear the previous update URL in case this caused the update failure.
                        PellaVelBootApp.Model.Engine.SetUpdate(null, null, 0, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.UpdateHashType.None, null);
                        this.UpdateState = UpdateState.Current;
                    }
                    else
                    {
                        // Only the URL is registered with the engine, with size zero and no hash.
                        PellaVelBootApp.Model.Engine.SetUpdate(null, ui.Url, 0, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.UpdateHashType.None, null);
                        this.UpdateState = UpdateState.Available;

                        // The whole feed entry is kept on the model.
                        PellaVelBootApp.Model.UpdateData = ui;
                    }

                    success = true;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
            catch (WebException)
            {
                // Ignore any errors from web request
            }
            catch (JsonException)
            {
            }
            finally
            {
                // Closes the response on every path, including the exception paths that skip the
                // close inside the try.
                if (response != null)
                {
                    response.Close();
                }
            }

            // Failures from the caught exceptions, such as a network error, bad JSON, a bad format
            // pattern or a non-OK status, all clear the engine's update and mark the check Failed,
            // which DetectUpdateBegin reads to skip later checks.
            if (!success)
            {
                // Clear the previous update URL in case this caused the update failure.
                PellaVelBootApp.Model.Engine.SetUpdate(null, null, 0, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.UpdateHashType.None, null);
                this.UpdateState = UpdateState.Failed;
            }
        }
        #endregion


        /// <summary>
        /// Start time of the package now executing, or DateTime.MinValue when none is running or it
        /// will not execute.
        /// </summary>
        private DateTime executePackageStart;
        /// <summary>
        /// Download attempts per package or container id; emptied at each ApplyBegin and read by
        /// ResolveSource to cap downloads at three.
        /// </summary>
        private Dictionary<string, int> downloadRetries;

        /// <summary>
        /// Set whenever a cache acquisition begins.
        /// </summary>
        private DateTime cachePackageStart;

        #endregion End Event Handlers
    }
}
