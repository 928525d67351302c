/*
 * Shows the scale device settings for a TransferScaleViewModel. The view model becomes the
 * DataContext only when it has that type. A selection change in the combo box wired to
 * ComboBox_SelectionChanged regenerates cbDeviceType's displayed items.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;
using PosTouch.ViewModels;

namespace PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings
{
    /// <summary>
    /// ScaleDeviceSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class ScaleDeviceSettingView : UserControl, IWPFView
    {
        TransferScaleViewModel tempViewModel;
        public ScaleDeviceSettingView()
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

            if (viewModel is TransferScaleViewModel)
            {
                tempViewModel = viewModel as TransferScaleViewModel;
                this.DataContext = tempViewModel;
            }
        }

        /// <summary>
        /// Items.Refresh rebuilds the item views, so cbDeviceType redraws its entries from current
        /// data even when the selection change altered item properties without a collection
        /// notification.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            cbDeviceType.Items.Refresh();
        }
    }
}
