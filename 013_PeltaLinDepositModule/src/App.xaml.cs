/*
 * Application class whose constructor just loads its XAML markup through InitializeComponent.
 */
using System.Windows;

namespace PeltaLin.DepositModule
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
        }
    }
}
