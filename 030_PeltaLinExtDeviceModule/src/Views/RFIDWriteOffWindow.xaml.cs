/*
 * Hosts RFIDWriteOffModel as its data context. It hands the model a close callback and itself as
 * the dialog owner, and centres itself on the primary screen whenever its size changes. The
 * mode-switch and submit clicks share one in-progress flag, so a click that arrives while another
 * handler is running is ignored. The return button detaches the model and closes the window.
 */
using PeltaLin.ExtDeviceModule.Views;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PeltaLin.ExtDeviceModule.Views
{
    /// <summary>
    /// RFIDWriteOffWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RFIDWriteOffWindow : WindowEx
    {
        private RFIDWriteOffModel ViewModel;
        private Rect rect;
        public RFIDWriteOffWindow(RFIDWriteOffModel viewModel)
        {
            InitializeComponent();
            // Centring on size change keeps the window in the middle as its content grows or
            // shrinks.
            this.SizeChanged += RFIDIdentifyWindow_SizeChanged;
            ViewModel = viewModel;
            this.DataContext = ViewModel;
            // SubmitCommand calls this after a successful submit to close the window.
            ViewModel.CloseAction = () =>
            {
                this.Close();
            };
            this.ViewModel.Window = this;
            // When no primary screen is found, the rect stays empty and centring is skipped.
            rect = Screen.AllScreens()?.FirstOrDefault(o => o.IsPrimary)?.Bounds ?? default(Rect);
        }

        private void RFIDIdentifyWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (rect.IsEmpty) return;
            // Example: a screen 1920 wide starting at 0 and a window 800 wide give Left = 560.
            this.Left = ((rect.Width - this.ActualWidth) / 2) + rect.Left;
            this.Top = ((rect.Height - this.ActualHeight) / 2) + rect.Top;
        }
        // 返回按钮
        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Drops the model references before closing, so bindings and the model no longer point
            // at this window.
            ViewModel.Window = null;
            ViewModel = null;
            this.DataContext = null;
            this.Close();
        }
        protected override void OnClosed()
        {
            this.SizeChanged -= RFIDIdentifyWindow_SizeChanged;
            base.OnClosed();
        }
        private void Image_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// 处理中状态事件锁对象
        /// </summary>
        private readonly object lockClickObj = new object();
        /// <summary>
        /// 处理中状态
        /// </summary>
        private bool submitClick = false;
        /// <summary>
        /// 切换加白点击
        /// </summary>
        private void JoinToWhiteList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is set under the lock and reset in finally, so an exception in the model
            // cannot leave clicks blocked.
            lock (lockClickObj)
            {
                if (submitClick == true)
                {
                    return;
                }
                this.submitClick = true;
            }
            try
            {
                ViewModel.ChangeIsWriteOff();
            }
            finally
            {
                lock (lockClickObj)
                {
                    this.submitClick = false;
                }
            }
        }
        /// <summary>
        /// 确认核销
        /// </summary>
        private void SubmitClick(object sender, RoutedEventArgs e)
        {
            lock (lockClickObj)
            {
                if (submitClick == true)
                {
                    return;
                }
                this.submitClick = true;
            }
            try
            {
                ViewModel.SubmitCommand();
            }
            finally
            {
                lock (lockClickObj)
                {
                    this.submitClick = false;
                }
            }
        }
        /// <summary>
        /// 帮助
        /// </summary>
        private void Help_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only sets the flag to true; nothing in this window sets it back.
            ViewModel.IsShowToolTip = true;
        }
    }
}
