/*
 * Header bar of the cart page that forwards left-button presses to the host window and shows a
 * window-state button. ViewBinding stores the header model, hooks the window-state and mouse
 * events, registers their removal with AutoDisposable, and sets the button's first glyph. Later
 * state changes update the glyph through CurrentPage_WindowStateChanged, and the popup click
 * clears the stored model's message flags.
 */
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace PosTouch.Views.ChildViews.ShoppingcartPage
{
    /// <summary>
    /// ShoppingcartHeader.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingcartHeader : UserControl, IWPFView
    {
        /// <summary>
        /// Set only by ViewBinding when the bound model is a ShoppingcartHeaderViewModel; while it
        /// stays null, the popup handler does nothing.
        /// </summary>
        private ShoppingcartHeaderViewModel tempViewModel = null;

        public ShoppingcartHeader()
        {
            InitializeComponent();
        }

        private void ShoppingcartHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only a left-button press sends this fixed message to the window handle that
                // CurrentPage returns.
                Shell.SendMessage(CurrentPage.GetWindowHandle(), 161, 2, 0);
            }
        }

        #region IWPFView 成员

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }
        #region 更改WindowState的事件

        public void ViewBinding(object viewModel)
        {
            this.DataContext = viewModel;
            if (viewModel is ShoppingcartHeaderViewModel)
            {
                tempViewModel = viewModel as ShoppingcartHeaderViewModel;
            }
             
            this.CurrentPage.WindowStateChanged += new EventHandler(this.CurrentPage_WindowStateChanged);
            this.MouseDown += new MouseButtonEventHandler(ShoppingcartHeader_MouseDown);
            // Removing a freshly created delegate still detaches the handlers added above, because
            // delegates for the same method and target compare equal.
            this.AutoDisposable(() =>
            {
                this.CurrentPage.WindowStateChanged -= new EventHandler(this.CurrentPage_WindowStateChanged);
                this.MouseDown -= new MouseButtonEventHandler(ShoppingcartHeader_MouseDown);
            });
            switch (BaseFormSetting.WindowState)
            {
                // The first glyph comes from BaseFormSetting; Normal and any other state, such as
                // Minimized, share the non-maximized glyph.
                case System.Windows.Forms.FormWindowState.Maximized: btnWindowState.Content = "\uE63E"; break;
                case System.Windows.Forms.FormWindowState.Normal:
                default: btnWindowState.Content = "\uE63F"; break;
            }
        }

        void CurrentPage_WindowStateChanged(object sender, EventArgs e)
        {
            // State names other than Maximized or Normal leave the button unchanged.
            switch (this.CurrentPage.GetWindowState())
            {
                case "Maximized": btnWindowState.Content = "\uE63E"; break;
                case "Normal": btnWindowState.Content = "\uE63F"; break;
            }
        }

        #endregion

        #endregion

        private void Popup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (tempViewModel != null)
            {
                tempViewModel.IsShowNetMsg = false;
                tempViewModel.IsShowRenewMsg = false;
            }
        }

    }
}
