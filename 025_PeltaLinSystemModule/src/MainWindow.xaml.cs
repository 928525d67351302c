/*
 * Code-behind for a WPF window that only builds its XAML-declared content when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.SystemModule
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
    }
}
