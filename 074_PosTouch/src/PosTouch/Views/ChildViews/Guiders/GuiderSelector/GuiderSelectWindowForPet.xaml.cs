/*
 * Shows a modal guider selection window bound to the given view model. During the dialog, the view
 * model's window field points at the dialog.
 */
using PosTouch.ViewModels.TicketViewModels;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Guiders.GuiderSelector
{
    /// <summary>
    /// GuiderSelectWindowForPet.xaml 的交互逻辑
    /// </summary>
    public partial class GuiderSelectWindowForPet : Window
    {
        public GuiderSelectWindowForPet()
        {
            InitializeComponent();
        }

        public static bool? ShowDialog(TicketItemGuiderMultiSelectViewModel ticketItemGuiderMultiSelectViewModel)
        {
            try
            {
                var dialog = new GuiderSelectWindowForPet();
                dialog.DataContext = ticketItemGuiderMultiSelectViewModel;
                ticketItemGuiderMultiSelectViewModel.window = dialog;
                return dialog.ShowDialogEx();
            }
            finally
            {
                // This runs in finally, so the window reference is cleared even if ShowDialogEx
                // throws.
                ticketItemGuiderMultiSelectViewModel.window = null;
            }
        }
    }
}
