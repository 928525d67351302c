/*
 * Code-behind for the print history detail window. The constructor gives the window to its view
 * model, then sets that view model as the DataContext.
 */
using PosTouch.ViewModels.MessageCenter;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.MessageCenter.PrintHistory
{
    /// <summary>
    /// PrintHistoryDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class PrintHistoryDetailWindow
    {
        public PrintHistoryDetailWindow(PrintHistoryDetailViewModel printHistoryDetailViewModel)
        {
            InitializeComponent();
            // Runs before DataContext is set, so the view model already holds the window when
            // bindings first evaluate.
            printHistoryDetailViewModel.PrintHistoryDetailWindow = this;
            this.DataContext = printHistoryDetailViewModel;
        }
    }
}
