/*
 * Starts the application by building a write-card view model, giving it to a new write-card window
 * and showing that window modally.
 */
using PeltaLin.WriteCardModule.ViewModels;
using PeltaLin.WriteCardModule.Views;
using System.Windows;

namespace PeltaLin.WriteCardModule
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            WriteCardWindow wcw = new WriteCardWindow(new WriteCardViewModel());
            wcw.ShowDialog();
        }
    }
}
