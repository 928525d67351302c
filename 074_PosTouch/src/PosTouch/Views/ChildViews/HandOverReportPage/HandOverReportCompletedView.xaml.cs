/*
 * Shows the finished state of the hand-over (daily close). The constructor fills the title, the
 * info text and two button captions with fixed strings passed through Localize. ViewBinding sets
 * the DataContext only when it is given a HandOverReportCompletedViewModel, so the XAML bindings
 * resolve against that view model.
 */
namespace PosTouch.Views.ChildViews.HandOverReportPage
{
    using Microsoft.Win32;
    using PeltaLin;
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.HandOverReportPage;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;

    /// <summary>
    /// 日结完成详情页
    /// </summary>
    public partial class HandOverReportCompletedView : UserControl, IWPFView
    {
        public HandOverReportCompletedView()
        {
            this.InitializeComponent();
            this.btnTitle.Text = "完成日结".Localize();
            this.txtInfo.Text = "已完成交接班，请选择下一步操作。".Localize();
            this.btnRePrint.Content = "再打印".Localize();
            this.btnExit.Content = "退出系统".Localize();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Any other object, including null, is ignored, and the previous DataContext stays in
            // place.
            if (viewModel is HandOverReportCompletedViewModel)
            {
                var vm = viewModel as HandOverReportCompletedViewModel;
                this.DataContext = vm;
            }
        }

    }
}
