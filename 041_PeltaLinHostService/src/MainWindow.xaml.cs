/*
 * Keeps the host-service window open for reuse: closing it, by the title bar or by Escape, only
 * hides it. On each resize the layout grid is set to 1366 or 1024 wide from the window's aspect
 * ratio. Three save buttons each look up a named ControlLoader and call the TrySave function it
 * exposes.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.HostService
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        /// <summary>
        /// Kept so that a repeated Loaded event removes the old Escape shortcut before adding a new
        /// one, leaving only one registered.
        /// </summary>
        ShortcutKeyInfo shortcut = null;
        public MainWindow()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(ScaleTransferView_SizeChanged);
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
        }
        private void ScaleTransferView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetLayoutGridRectangle(Convert.ToDouble(e.NewSize.Width), Convert.ToDouble(e.NewSize.Height));
        }

        /// <summary>
        /// 100%高度情况下，1366*768 主机识别的模式          
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        private void SetLayoutGridRectangle(double width, double height)
        {
            // For example, 1366/768 ≈ 1.78 gives 1366, and 1024/768 ≈ 1.33 gives 1024. A ratio
            // outside both bands gives 1366 only above 768, so 2.0 gives 1024.
            var ratio = width / height;
            var isMorning = true;
            if (1.7 < ratio && ratio < 1.8)
                isMorning = true;
            else if (1.3 < ratio && ratio < 1.4)
                isMorning = false;
            else if (ratio > 768)
                isMorning = true;
            else
                isMorning = false;

            if (isMorning)
                layout.Width = 1366;
            else
                layout.Width = 1024;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (shortcut != null)
            {
                this.RemoveShortcutKeyPreview(shortcut);
                shortcut = null;
            }

            // base.Close goes through the OnClosing override below, so Escape hides the window
            // rather than closing it.
            shortcut = new ShortcutKeyInfo(new KeyGesture(Key.Escape), () => base.Close());

            this.AddShortcutKeyPreview(shortcut);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            base.Hide();
            // Cancelling after Hide keeps the window object alive, so it can be shown again later.
            e.Cancel = true;
        }

        private void btnSaveHostTicketPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            Button push = sender as Button;
            ControlLoader loader = push.FindName("clHostTicketPrintSetting") as ControlLoader;
            // Saving happens only when the loaded control exposes a TrySave with this exact
            // signature; otherwise the null check makes the click do nothing.
            var trys = loader.GetFunction<Func<Task<bool>>>("TrySave");
            if (trys != null)
            {
                trys();
            }
        }

        private void btnSaveHostKitchenTicketSetting_Click(object sender, RoutedEventArgs e)
        {
            Button push = sender as Button;
            ControlLoader loader = push.FindName("clHostKitchenTicketSetting") as ControlLoader;
            var trys = loader.GetFunction<Func<Task<bool>>>("TrySave");
            if (trys != null)
            {
                trys();
            }
        }

        private void btnSaveHostLabelPrintSetting_Click(object sender, RoutedEventArgs e)
        {
            Button push = sender as Button;
            ControlLoader loader = push.FindName("clHostLabelPrintSetting") as ControlLoader;
            var trys = loader.GetFunction<Func<Task<bool>>>("TrySave");
            if (trys != null)
            {
                trys();
            }
        }
    }
}
