using System.Windows;
using System.Windows.Controls;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.SystemModule.BarcodeScanner
{
    /// <summary>
    /// The floating camera button ("显示摄像头悬浮按钮") of the main screen: one small top-most window,
    /// shown or closed by the barcode-scanner setting.
    /// </summary>
    public class ScanEntryWindow : Window
    {
        private static ScanEntryWindow current;

        public ScanEntryWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            SizeToContent = SizeToContent.WidthAndHeight;
            Content = new Button { Content = "扫码".Localize(), Padding = new Thickness(12, 8, 12, 8) };
        }

        /// <summary>
        /// Shows the one window at the right edge of the primary screen (again if it is already shown).
        /// </summary>
        public static void ShowInMainScreen()
        {
            if (current == null)
            {
                current = new ScanEntryWindow();
                current.Closed += (s, e) => current = null;
            }
            current.Left = SystemParameters.WorkArea.Right - 120;
            current.Top = SystemParameters.WorkArea.Height / 2;
            current.Show();
        }

        public static void CloseWindow()
        {
            current?.Close();
        }
    }
}
