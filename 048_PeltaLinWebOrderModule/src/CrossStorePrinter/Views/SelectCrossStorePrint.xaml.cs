/*
 * Dialog window for picking a single printer. It builds a SelectCrossStorePrintViewModel from the
 * given printers and binds it as DataContext. Clicking a row routes the row's item view model to
 * SelectPrinter. Confirm closes with DialogResult true only when a printer with a non-zero UId is
 * selected. Cancel closes with false. Callers read SelectedPrinter after the dialog closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.WebOrderModule.CrossStorePrinter.Views
{
    public partial class SelectCrossStorePrint : WindowEx
    {
        private SelectCrossStorePrintViewModel _viewModel;

        /// <summary>
        /// 获取选中的打印机
        /// </summary>
        public PeltaLin.Domain.Objects.UserPrinter SelectedPrinter => _viewModel?.SelectedPrinter;

        /// <summary>
        /// 初始化指定网单出品打印机选择弹窗
        /// </summary>
        /// <param name="printerList">打印机列表</param>
        public SelectCrossStorePrint(IEnumerable<PeltaLin.Domain.Objects.UserPrinter> printerList)
        {
            InitializeComponent();
            // The view model is created after InitializeComponent and before DataContext is set,
            // so the bindings see the filtered list.
            _viewModel = new SelectCrossStorePrintViewModel(printerList);
            DataContext = _viewModel;
        }

        /// <summary>
        /// 鼠标左键按下事件处理
        /// </summary>
        private void PrinterItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Works only when the clicked element's DataContext is a row item. Clicks on anything
            // else do nothing.
            if (sender is FrameworkElement element)
            {
                if (element.DataContext is PrinterItemViewModel itemViewModel)
                {
                    _viewModel.SelectPrinter(itemViewModel);
                }
            }
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // 验证是否选择了打印机
            if (_viewModel.SelectedPrinter == null || _viewModel.SelectedPrinter.UId == 0)
            {
                // With no selection, the dialog simply stays open and gives no message.
                return;
            }

            // Setting DialogResult on a window shown with ShowDialog closes it. Close follows.
            DialogResult = true;
            Close();
        }
    }
}
