/*
 * Binds the kitchen print settings view model and asks the user to confirm when they tick a
 * checkbox with the mouse. ViewBinding accepts only a KitchenPrintSettingsViewModel and ignores
 * null or any other object. The cbClick flag is set by PreviewMouseDown and cleared after each
 * Checked event. Because of this, a check set by binding or by code passes silently, and only a
 * mouse-driven check shows the OK/Cancel prompt, which warns that the cashier receipt printer
 * settings will be used and the stall IP setting will stop applying.
 */
using System.Linq.Expressions;
using System.Windows.Controls;
using PosTouch.ViewModels;
using System.Windows;
using PeltaLin.UIKit.Controls;
using System.Windows.Input;
using PeltaLin.UIKit;
using PeltaLin.HostService.ViewModels.Setting;

namespace PosTouch.Views.ChildViews.SytemSettings.KitchenPrintSettings
{
    /// <summary>
    /// KitchenPrintSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class KitchenPrintSettingView : UserControl, IWPFView
    {
        private KitchenPrintSettingsViewModel tempViewModel;
        public KitchenPrintSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前页
        /// </summary>
        public IPage CurrentPage { get; set; }

        /// <summary>
        /// 视图表示器
        /// </summary>
        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// 绑定数据实体
        /// </summary>
        /// <param name="viewModel"></param>
        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
                return;

            if (viewModel is KitchenPrintSettingsViewModel)
            {
                tempViewModel = viewModel as KitchenPrintSettingsViewModel;
                this.DataContext = tempViewModel;
            }
        }

        /// <summary>
        /// 控制参数区域
        /// </summary>
        bool cbClick = false;
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;

            // Both conditions must hold. A check with no preceding mouse press, such as one from
            // data binding when the view loads, skips the prompt.
            if (cb != null && cbClick == true)
            {
                if (cb.IsChecked == true)
                {
                    IMessageController msg = PeltaLin.Core.InstanceFactory.Current.GetInstance<IMessageController>();
                    msg.SetOwner(this);
                    if (msg.OKCancel("将使用收银小票机设置，当前档口IP设置失效!", "提示") == PeltaLin.UIKit.Controls.MessageBoxResult.Cancel)
                    {
                        // On Cancel, the box is unchecked through the dispatcher rather than
                        // directly, so the change runs after the current Checked event finishes.
                        PeltaLin.UIKit.Extensions.BeginInvoke(this.Dispatcher, new System.Action(() =>
                        {
                            cb.IsChecked = false;
                        }));
                    }
                }
            }
            // Reset on every Checked event, so a later check made by code does not reuse a stale
            // mouse press.
            cbClick = false;
        }

        /// <summary>
        /// The mouse press arrives before the click toggles IsChecked, so the flag is already set
        /// when CheckBox_Checked runs.
        /// </summary>
        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            cbClick = true;
        }
    }
}
