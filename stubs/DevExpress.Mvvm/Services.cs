// A stand-in for DevExpress MVVM (no registry here serves it): the navigation and folder dialog
// services that QuameLio's views attach, written from QuameLio's calls.
using System;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Mvvm.UI
{
    /// <summary>
    /// A service registers itself with the DataContext of the element it is attached to.
    /// </summary>
    public abstract class ServiceBase : Behavior
    {
        protected override void OnAttached()
        {
            FrameworkElement element = (FrameworkElement)this.AssociatedObject;
            element.DataContextChanged += delegate(object sender, DependencyPropertyChangedEventArgs e)
            {
                this.Register(e.NewValue);
            };
            this.Register(element.DataContext);
        }

        void Register(object viewModel)
        {
            if (viewModel != null)
            {
                ServiceRegistry.Register(viewModel, this);
            }
        }
    }

    /// <summary>
    /// Navigates the Frame it is attached to.
    /// </summary>
    public class FrameNavigationService : ServiceBase, INavigationService
    {
        Frame Frame
        {
            get { return (Frame)this.AssociatedObject; }
        }

        public bool CanGoBack
        {
            get { return this.Frame.CanGoBack; }
        }

        public void GoBack()
        {
            this.Frame.GoBack();
        }

        /// <summary>
        /// Makes the view through ViewLocator.Default and hands the parent to its view model; a
        /// view without a view model of its own shows the parent. Runs on the Frame's thread.
        /// </summary>
        public void Navigate(string viewType, object parameter, object parentViewModel)
        {
            this.Frame.Dispatcher.Invoke(new Action(() =>
            {
                FrameworkElement view = (FrameworkElement)ViewLocator.Default.ResolveView(viewType);
                ISupportParentViewModel viewModel = view.DataContext as ISupportParentViewModel;
                if (viewModel != null)
                {
                    viewModel.ParentViewModel = parentViewModel;
                }
                else
                {
                    view.DataContext = parentViewModel;
                }
                this.Frame.Navigate(view, parameter);
            }));
        }
    }

    /// <summary>
    /// Shows the Windows Forms folder dialog.
    /// </summary>
    public class FolderBrowserDialogService : ServiceBase, IFolderBrowserDialogService
    {
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(string), typeof(FolderBrowserDialogService));

        public static readonly DependencyProperty ShowNewFolderButtonProperty =
            DependencyProperty.Register("ShowNewFolderButton", typeof(bool), typeof(FolderBrowserDialogService), new PropertyMetadata(true));

        public string Description
        {
            get { return (string)this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }

        public string ResultPath { get; private set; }

        public bool ShowNewFolderButton
        {
            get { return (bool)this.GetValue(ShowNewFolderButtonProperty); }
            set { this.SetValue(ShowNewFolderButtonProperty, value); }
        }

        public bool ShowDialog()
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = this.Description;
                dialog.ShowNewFolderButton = this.ShowNewFolderButton;
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                this.ResultPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
