/*
 * Base view model for a page of selectable packages of one type. Initialize fills Modules with a
 * SelectableModuleViewModel for each non-vital package whose type equals PkgType and whose install
 * condition holds, then sorts the modules by the first word of their caption. A collection-change
 * handler subscribes to each added module's PropertyChanged and unsubscribes each removed one.
 * Moving forward either plans a Modify for an installed bundle or uses the base navigation. The
 * Sort extension reorders an ObservableCollection in place.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using QuameLio.Model;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.ViewModel
{
    [POCOViewModel]
    public class SelectableModulesViewModel : BaseNavigationViewModel
    {
        public SelectableModulesViewModel()
        {

        }

        DevExpress.Mvvm.INavigationService NavigationService { get { return this.GetService<DevExpress.Mvvm.INavigationService>(); } }

        /// <summary>
        /// The handler is attached before the modules are added, so each added module gets the
        /// PropertyChanged subscription.
        /// </summary>
        protected void Initialize()
        {
            Modules = new ObservableCollection<SelectableModuleViewModel>();
            Modules.CollectionChanged += ModulesCollectionChanged;
            foreach (Package pkg in PellaVelBootApp.Model.Packages)
            {
                if (!pkg.ApplicationData.Vital && pkg.PackageType == PkgType && pkg.EvaluateInstallCondition())
                {
                    Modules.Add(new SelectableModuleViewModel(pkg));
                }
            }
            // Trimming first means " Beta Tool" sorts as "Beta". Split always yields at least one
            // element, so the key is never null.
            Modules.Sort(pkg => pkg.Caption.Trim().Split().FirstOrDefault());
            NavForwardButtonContent = "Next";
        }

        public void ModulesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled, so Replace or Reset changes do not update
            // subscriptions. Moves from Sort keep the existing subscriptions.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (SelectableModuleViewModel module in e.OldItems)
                {
                    module.PropertyChanged -= ModulesViewModelPropertyChanged;
                }

            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (SelectableModuleViewModel module in e.NewItems)
                {
                    module.PropertyChanged += ModulesViewModelPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Called for every property change of any module; the body here is empty and can be
        /// overridden.
        /// </summary>
        public virtual void ModulesViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        public override void NavigateForward()
        {
            // For an installed bundle, leaving toward DestinationView plans Modify directly
            // instead of navigating.
            if (RootVM != null && RootVM.State == InstallationState.DetectedPresent && NavigateForwardTo=="DestinationView") 
                PellaVelBootApp.Plan(LaunchAction.Modify);
            else 
                base.NavigateForward();
        }
            
        public virtual ObservableCollection<SelectableModuleViewModel> Modules { get; set; }

        public PackageType PkgType {get; protected set; }
    }

    internal static class Extensions
    {
        /// <summary>
        /// Orders with OrderBy, which is stable, then moves each item to its sorted index. The
        /// items are moved in place rather than replaced, so bindings and subscriptions stay
        /// attached. Item lookup uses IndexOf, which relies on the items' equality.
        /// </summary>
        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector)
        {
            var sortedItems = collection.OrderBy(keySelector).ToList();
            for (var i = 0; i < sortedItems.Count; i++ )
            {
                collection.Move(collection.IndexOf(sortedItems[i]), i);
            }
        }
    }
}
