/*
 * Shows a modal hint window. The static ShowDialog builds a fresh instance and shows it through
 * ShowDialogEx, a help hyperlink opens its target address outside the application, and a button
 * closes the window.
 */
using PosTouch.ViewModels.DiscardInventory;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.DiscardInventory
{
    /// <summary>
    /// Interaction logic for DiscardInventoryReasonHint.xaml
    /// </summary>
    public partial class DiscardInventoryReasonHint : Window
    {
        public DiscardInventoryReasonHint()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(object viewModel)
        {
            var win = new DiscardInventoryReasonHint();
            return win.ShowDialogEx();
        }
        
        private void linkHelp_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var hyperLink = sender as Hyperlink;
            // Launches the link's absolute URI as a new process on mouse down. The handler must be
            // wired to a Hyperlink whose NavigateUri is set, because the cast result is used
            // directly.
            Process.Start(new ProcessStartInfo(hyperLink.NavigateUri.AbsoluteUri));
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
