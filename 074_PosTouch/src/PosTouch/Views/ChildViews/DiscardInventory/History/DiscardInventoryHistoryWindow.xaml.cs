/*
 * Shows the discard history in a modal window bound to a caller-supplied view model, which holds a
 * reference to that window only while the dialog runs.
 */
using PosTouch.ViewModels.DiscardInventory;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.DiscardInventory.History
{
    /// <summary>
    /// Interaction logic for DiscardInventoryHistoryWindow.xaml
    /// </summary>
    public partial class DiscardInventoryHistoryWindow : Window
    {
        public DiscardInventoryHistoryWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hides Window.ShowDialog with a static overload. The view model's window field is
        /// assigned before showing, so the view model can reach the open window.
        /// </summary>
        public static new bool? ShowDialog(DiscardInventoryHistoryViewModel discardInventoryHistoryViewModel)
        {
            try
            {
                var win = new DiscardInventoryHistoryWindow();
                win.DataContext = discardInventoryHistoryViewModel;
                discardInventoryHistoryViewModel.discardInventoryHistoryWindow = win;
                return win.ShowDialogEx();
            }
            finally
            {
                // Runs whether the dialog returns or throws, so the view model keeps no reference
                // to the window afterwards.
                discardInventoryHistoryViewModel.discardInventoryHistoryWindow = null;
            }
        }
    }
}
