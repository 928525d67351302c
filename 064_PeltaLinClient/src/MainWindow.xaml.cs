/*
 * WPF launcher window with three button handlers. They open, without closing the launcher, a
 * CefWindow, a MainForm built with isDebug false (address bar hidden), or a CefWindow2.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Client;

namespace PeltaLin.Client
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

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CefWindow cefWindow = new CefWindow();
            cefWindow.Show();
        }

        private void Button_Click1(object sender, RoutedEventArgs e)
        {
            MainForm mainform = new MainForm(false);
            mainform.Show();
        }

        private void Button_Click3(object sender, RoutedEventArgs e)
        {
            CefWindow2 cefWindow2 = new CefWindow2();
            cefWindow2.Show();
        }
    }
}
