/*
 * Shows print history detail for a view model the caller supplies. The view model gets a reference
 * to this window before it becomes the DataContext.
 */
using PeltaLin.UIKit.Controls;
using PeltaLin.HostService.ViewModels.Setting;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.HostService.Views
{
    /// <summary>
    /// PrintHistoryDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrintHistoryDetailWindow : WindowEx
    {
        public PrintHistoryDetailWindow(PrintHistoryDetailViewModel printHistoryDetailViewModel)
        {
            InitializeComponent();
            // The argument is dereferenced here, so the caller must not pass null.
            printHistoryDetailViewModel.PrintHistoryDetailWindow = this;
            this.DataContext = printHistoryDetailViewModel;
        }
    }
}
