/*
 * Hosts the main window, whose handler opens the customer display view sized to fill screen 1,
 * with the screen bounds scaled from device pixels into WPF units.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerDisplayModule
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void ShowCustomerDisplayView(object sender, RoutedEventArgs e)
        {
           var p =  new Views.CustomerDisplayView();
           p.WindowStartupLocation = WindowStartupLocation.Manual;
           var bound = ScreenHelper.GetScreenBound(1);
           // TransformFromDevice maps pixels to device-independent units; at 150% scaling M11 is
           // 1/1.5, so a 1920-pixel width becomes 1280.
           var m = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
           p.Left = bound.Location.X * m.M11;
           p.Top = bound.Location.Y * m.M22;
            p.Width = bound.Width * m.M11;
            p.Height = bound.Height * m.M22;
            p.Show(); 
        }
    }
}
