// A stand-in for DevExpress MVVM (no registry here serves it): the view model base classes, the
// service interfaces and the command that QuameLio uses, written from QuameLio's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace DevExpress.Mvvm.DataAnnotations
{
    /// <summary>
    /// Marks a class that ViewModelSource extends with notifications and commands.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class POCOViewModelAttribute : Attribute
    {
    }
}

namespace DevExpress.Mvvm
{
    public interface ISupportParentViewModel
    {
        object ParentViewModel { get; set; }
    }

    public interface INavigationService
    {
        bool CanGoBack { get; }

        void GoBack();

        void Navigate(string viewType, object parameter, object parentViewModel);
    }

    public interface IFolderBrowserDialogService
    {
        string ResultPath { get; }

        bool ShowDialog();
    }

    /// <summary>
    /// The services registered for each view model; a view model without the asked service asks
    /// its parent.
    /// </summary>
    public static class ServiceRegistry
    {
        static readonly ConditionalWeakTable<object, List<object>> services = new ConditionalWeakTable<object, List<object>>();

        public static void Register(object viewModel, object service)
        {
            List<object> list = services.GetOrCreateValue(viewModel);
            if (!list.Contains(service))
            {
                list.Add(service);
            }
        }

        public static T Find<T>(object viewModel) where T : class
        {
            for (object current = viewModel; current != null; current = (current as ISupportParentViewModel)?.ParentViewModel)
            {
                List<object> list;
                T service = services.TryGetValue(current, out list) ? list.OfType<T>().LastOrDefault() : null;
                if (service != null)
                {
                    return service;
                }
            }
            return null;
        }
    }

    public class ViewModelBase : INotifyPropertyChanged, ISupportParentViewModel
    {
        object parentViewModel;

        public event PropertyChangedEventHandler PropertyChanged;

        public static bool IsInDesignMode
        {
            get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; }
        }

        object ISupportParentViewModel.ParentViewModel
        {
            get { return this.parentViewModel; }
            set { this.parentViewModel = value; }
        }

        protected T GetService<T>() where T : class
        {
            return ServiceRegistry.Find<T>(this);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class NavigationViewModelBase : ViewModelBase
    {
    }

    /// <summary>
    /// Runs an action with the command parameter; it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        readonly Action<object> execute;

        public DelegateCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
