/*
 * Code-behind for the retail shortcut menu control: it binds a view model as DataContext and, when
 * a popup closes, clears the popup view name on that popup's menu item view model.
 */
using PosTouch.ViewModels.Menus;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace PosTouch.Views.ChildViews.MenuViews
{
	public partial class RetailShortcutMenus : UserControl, IWPFView
	{
		#region Member variables
		
		#endregion
		
		#region Properties
		public IPage CurrentPage { get; set; }
		public IViewLocator ViewLocator { get; set; }
		#endregion
		
		#region Constructor

		public RetailShortcutMenus()
        {
            InitializeComponent();
        }

		#endregion
		
		#region Methods
		public void ViewBinding(object viewModel)
		{
			this.DataContext = viewModel;
		}

        /// <summary>
        /// Expects the sender to be a Popup whose DataContext is a MenuItemViewModel.
        /// </summary>
        private void PopupHost_Closed(object sender, EventArgs e)
        {
            var popup = sender as Popup;
            var menuItemViewModel = popup.DataContext as MenuItemViewModel;
            // Resets PopupViewName once the popup has closed, so the item no longer names a popup
            // view.
            menuItemViewModel.PopupViewName = null;
        }
		#endregion
		
	}
}
