/*
 * WPF window whose constructor only loads its XAML-defined content.
 */
using System.Windows;

namespace PeltaLin.TicketChargeModule
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
