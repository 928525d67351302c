/*
 * Header strip of the hand-over report page that binds to the page view model. While the left
 * mouse button is down over it, it sends a message to the hosting window through
 * Shell.SendMessage. The handler is attached only in ViewBinding, and its removal is queued
 * through AutoDisposable.
 */
namespace PosTouch.Views.ChildViews.HandOverReportPage
{
    using PosTouch.ViewModels.HandOverReportPage;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public partial class HandOverReportHeader : UserControl, IWPFView
    {
        public HandOverReportHeader()
        {
            this.InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is HandOverReportPageViewModel)
            {
                var vm = viewModel as HandOverReportPageViewModel;
                this.DataContext = vm;

                // 注册事件处理函数
                this.MouseDown += HandOverReportHeader_MouseDown;

                // 将需要手动注销的事件处理函数交由View自动注销
                this.AutoDisposable(() =>
                {
                    // 注销事件处理函数
                    this.MouseDown -= HandOverReportHeader_MouseDown;
                });
            }
        }

        private void HandOverReportHeader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // CurrentPage must be set before any click, because its window handle is the
                // message target.
                Shell.SendMessage(this.CurrentPage.GetWindowHandle(), 0xA1, 0x2, 0);
            }
        }
    }
}
