/*
 * Declares the module's WPF Application type with an empty constructor.
 */
using System.Windows;

namespace PeltaLin.TicketChargeModule
{
    public class App : Application
    {
        public App()
        {
        }
    }
}
