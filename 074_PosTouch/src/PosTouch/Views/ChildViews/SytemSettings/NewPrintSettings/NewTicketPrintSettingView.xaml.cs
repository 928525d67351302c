/*
 * Code-behind for two settings views that each host their settings content in a named
 * ControlLoader and save it when the view is unloaded. The ticket print view picks one of two
 * loaders from IsShowType, both in ViewBinding to decide what is visible and in its Unloaded
 * handler to decide what to save. IsShowType must therefore be set before binding and left
 * unchanged until unload.
 */
using PeltaLin;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.SytemSettings.NewPrintSettings
{
    /// <summary>
    /// NewTicketPrintSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class NewTicketPrintSettingView : UserControl, IWPFView
    {
        /// <summary>
        /// 0 selects the ticket print settings and 1 the kitchen print settings; any other value
        /// shows neither loader and saves nothing on unload.
        /// </summary>
        public int IsShowType { get; set; } = 0;
        public NewTicketPrintSettingView()
        {
            InitializeComponent();
            this.Unloaded += NewTicketPrintSettingView_Unloaded;
        }

        private void NewTicketPrintSettingView_Unloaded(object? sender, RoutedEventArgs e)
        {
            PeltaLin.UIKit.Controls.ControlLoader? control = null;
            switch (IsShowType)
            {
                case 0:
                    control = this.FindName("clTicketPrintSetting") as PeltaLin.UIKit.Controls.ControlLoader;
                    break;
                case 1:
                    control = this.FindName("clKitchenPrintSetting") as PeltaLin.UIKit.Controls.ControlLoader;
                    break;
            }
            if (control != null)
            {
                // The loader exposes its save routine under the name "TrySave", and when it has
                // none nothing is saved; the call starts the save, but the handler does not wait
                // for the task or read its bool result.
                var saveFunc = control.GetFunction<Func<Task<bool>>>("TrySave");
                if (saveFunc != null)
                {
                    saveFunc();
                }
            }
        }
        #region IView 成员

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

        public void ViewBinding(object viewModel)
        {
            // Both loaders are collapsed first, so that exactly one, or none for an unknown type,
            // is visible after the switch.
            clTicketPrintSetting.Visibility = Visibility.Collapsed;
            clKitchenPrintSetting.Visibility = Visibility.Collapsed;
            switch (IsShowType)
            {
                case 0:
                    clTicketPrintSetting.Visibility = Visibility.Visible;
                    break;
                case 1:
                    clKitchenPrintSetting.Visibility = Visibility.Visible;
                    break;
            }
        }

        #endregion
    }

    public partial class TVSettingView : UserControl, IWPFView
    {
        #region IView 成员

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

        public TVSettingView()
        {
            InitializeComponent();
            this.Unloaded += TVSettingView_Unloaded;
        }

        private void TVSettingView_Unloaded(object? sender, RoutedEventArgs e)
        {
            PeltaLin.UIKit.Controls.ControlLoader? control = null;
            // Same save-on-unload pattern as the ticket print view, with a single fixed loader.
            control = this.FindName("clTVSetting") as PeltaLin.UIKit.Controls.ControlLoader;
            if (control != null)
            {
                var saveFunc = control.GetFunction<Func<Task<bool>>>("TrySave");
                if (saveFunc != null)
                {
                    saveFunc();
                }
            }
        }
        public void ViewBinding(object viewModel)
        {
        }

        #endregion
    }
}
