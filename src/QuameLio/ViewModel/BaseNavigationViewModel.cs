/*
 * Base class for installer wizard pages. It gets the navigation service anew on every use and
 * reaches the owning RootViewModel through the parent view model link. Forward navigation hands
 * RootVM to the next page, so every page shares one root.
 */
using System;

using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;

using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace QuameLio.ViewModel
{
	public class BaseNavigationViewModel : NavigationViewModelBase
    {
		private INavigationService NavigationService { get { return GetService<INavigationService>(); } }

		public virtual void CancelInstall()
        {
            if (this.RootVM == null) return;
            this.RootVM.Close();
        }

        public virtual void NavigateBack()
        {
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
        }

        public virtual void NavigateForward()
        {
			// The next page gets RootVM as its parent, so its own RootVM resolves to the same
			// root.
			NavigationService.Navigate(NavigateForwardTo, NavigateForwardParameter, RootVM);
        }

		public virtual String Header { get; set; }
		public virtual String NavForwardButtonContent { get; set; }
		public virtual Object NavigateForwardParameter { get; set; }
		public virtual String NavigateForwardTo { get; set; }

		public RootViewModel RootVM
		{
			get
			{
                // A parent of any other type throws InvalidCastException here, because the cast is
                // direct.
                return (((ISupportParentViewModel)this).ParentViewModel != null) ? (RootViewModel)((ISupportParentViewModel)this).ParentViewModel : null;
            }
		}
	} // class
}
