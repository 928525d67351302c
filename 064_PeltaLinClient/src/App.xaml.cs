/*
 * Starts the WPF application by creating and showing a MainWindow when the application starts up.
 */
using System.Windows;

namespace PeltaLin.Client
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();
            mainWindow.Show();
        }
    }


}
