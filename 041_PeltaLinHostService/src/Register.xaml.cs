/*
 * Code-behind for the Register window; it only loads its XAML layout.
 */
using System.Windows;

namespace PeltaLin.HostService
{
    public partial class Register : Window
    {
        public Register()
        {
            InitializeComponent();
        }
    }
}
