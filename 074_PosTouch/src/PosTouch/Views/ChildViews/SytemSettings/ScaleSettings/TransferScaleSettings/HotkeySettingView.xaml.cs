/*
 * Edits a hotkey for the transfer scale settings. The constructor requests focus for the hotkey
 * text box and selects its text. ViewBinding sets a HotKeySettingViewModel as the DataContext and
 * ignores null or any other type.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels;
using PosTouch.ViewModels.SystemSettings;

namespace PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings
{
    /// <summary>
    /// HotkeySettingView.xaml 的交互逻辑
    /// </summary>
    public partial class HotkeySettingView : UserControl, IWPFView
    {
		HotKeySettingViewModel tempViewModel;
        public HotkeySettingView()
        {
            InitializeComponent();
            // With all the text selected, the first typed input replaces the whole current hotkey
            // rather than appending to it.
            txtHotKey.Focus();
            txtHotKey.SelectAll();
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

            if (viewModel is HotKeySettingViewModel)
            {
                tempViewModel = viewModel as HotKeySettingViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
