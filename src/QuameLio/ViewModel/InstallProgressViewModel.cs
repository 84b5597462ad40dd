/*
 * View model for the progress page during caching and execution. The constructor subscribes to
 * Burn engine events when the model exists. The handlers update the progress values and status
 * text, and answer Cancel to cancellable events once Canceled is set. The forward button is
 * labelled Stop and sets Canceled, which is stored on RootVM. Each handler body runs under
 * lock(this), so handlers do not interleave their updates. Planning events record the execution
 * order of packages that will run.
 */
using System;
using System.Collections.Generic;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class InstallProgressViewModel : BaseNavigationViewModel
    {
        public InstallProgressViewModel()
        {
            NavForwardButtonContent = Properties.Resources.STOP;

            executingPackageOrderIndex = new Dictionary<String, Int32>();

            // Subscriptions and the initial status are set only when a model exists; without one
            // the page stays empty.
            if (PellaVelBootApp.Model != null)
            {
                PellaVelBootApp.Model.Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;
                PellaVelBootApp.Model.Bootstrapper.ExecuteProgress += ApplyExecuteProgress;
                PellaVelBootApp.Model.Bootstrapper.PlanBegin += PlanBegin;
                PellaVelBootApp.Model.Bootstrapper.PlanPackageComplete += PlanPackageComplete;
                PellaVelBootApp.Model.Bootstrapper.Progress += ApplyProgress;
                PellaVelBootApp.Model.Bootstrapper.CacheAcquireProgress += CacheAcquireProgress;
                PellaVelBootApp.Model.Bootstrapper.CacheComplete += CacheComplete;
                LocalStatusMessage = Properties.Resources.INITIALIZING;
            }
        }

        private void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            lock (this)
            {
                OverallProgress = e.OverallPercentage;
                LocalProgress = e.ProgressPercentage;
                // In embedded mode, progress is also forwarded through the engine to the parent
                // process.
                if (PellaVelBootApp.Model.Command.Display == Display.Embedded)
                {
                    PellaVelBootApp.Model.Engine.SendEmbeddedProgress(e.ProgressPercentage, this.OverallProgress);
                } 

                // Returning Cancel asks the engine to stop; this is how the Stop button takes
                // effect.
                e.Result = Canceled ? Result.Cancel : Result.Ok;
            }
        }

        private void ApplyProgress(object sender, ProgressEventArgs e)
        {
            lock (this)
            {
                e.Result = Canceled ? Result.Cancel : Result.Ok;
            }
        }

        private void CacheAcquireProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            lock (this)
            {
                LocalStatusMessage = String.Format(Properties.Resources.DOWNLOADING, e.PayloadId);
                // During caching the local bar shows the acquisition percentage, and the text
                // names the payload being downloaded.
                LocalProgress = e.OverallPercentage;
                e.Result = Canceled ? Result.Cancel : Result.Ok;
            }
        }

        private void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
            // All packages are cached!
            lock (this)
            {
                LocalStatusMessage = string.Empty;
                // Caching is finished, so the local bar is filled to 100 and its text cleared.
                LocalProgress = 100;
            }
        }

        private void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            lock (this)
            {
                // The local line combines the root status message with the current package id.
                LocalStatusMessage = String.Format("{0} {1}", RootVM.StatusMessage, e.PackageId);

                // Only ActionStart messages replace the main status text; other message types just
                // refresh the local line.
                if (e.MessageType == InstallMessage.ActionStart)
                    StatusMessage = e.Message;

                e.Result = Canceled ? Result.Cancel : Result.Ok;
            }
        }

        private void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            lock (this)
            {
                // Clearing at each plan start keeps indexes from an earlier plan out of the new
                // one.
                executingPackageOrderIndex.Clear();
            }
        }

        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            // Only packages with an execute action get an index, in planning order. If three
            // packages are planned and the second has no action, the first gets 0 and the third
            // gets 1. Dictionary.Add throws if a package id appears twice in one plan.
            if (e.Execute != ActionState.None)
            {
                lock (this)
                {
                    executingPackageOrderIndex.Add(e.PackageId, executingPackageOrderIndex.Count);
                }
            }
        }

        public virtual bool Canceled
        {
            get
            {
                return RootVM.Canceled;
            }
            set
            {
                RootVM.Canceled = value;
            }
        }

        public virtual int LocalProgress { get; set; }

        public virtual string LocalStatusMessage { get; set; }

        public virtual int OverallProgress { get; set; }

        /// <summary>
        /// Stop does not navigate; it only sets the cancel flag, which the event handlers report to
        /// the engine.
        /// </summary>
        public override void NavigateForward()
        {
            Canceled = true;
        }

        public void OnViewLoaded()
        {
        }

        private Dictionary<String, Int32> executingPackageOrderIndex;

        public virtual string StatusMessage { get; set; }
    }
}
