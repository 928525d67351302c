using System.Windows;

namespace PeltaLin.CustomerDisplayModule
{
    public partial class App : Application
    {
    }
}
