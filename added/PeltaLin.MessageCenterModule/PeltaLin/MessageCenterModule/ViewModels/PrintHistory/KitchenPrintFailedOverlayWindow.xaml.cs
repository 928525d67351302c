using System.Windows;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    /// <summary>
    /// The kitchen print failure pop-up: a topmost window on the pop-up thread that shows the
    /// failed job of its view model; it is hidden between failures and shown again for the next.
    /// </summary>
    internal partial class KitchenPrintFailedOverlayWindow : Window
    {
        public KitchenPrintFailedOverlayWindow(KitchenPrintFailedPopupViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        public void ShowWindow()
        {
            if (!IsVisible)
            {
                Show();
            }
        }

        public void HideWindow()
        {
            Hide();
        }
    }
}
