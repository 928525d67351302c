/*
 * Declares a WPF Application subclass whose constructor adds no startup behaviour.
 */
using System.Windows;
using System.Windows.Controls;


namespace PeltaLin.MainModeModule
{
    public class App : Application
    {
        public App()
        {

        }
    }
}
