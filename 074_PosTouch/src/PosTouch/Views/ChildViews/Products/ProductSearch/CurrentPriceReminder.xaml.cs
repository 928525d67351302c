/*
 * A modal reminder window opened through the static ShowDialog. ShowDialog stores the view model
 * in a static field, binds it, and links it to the window while the window is open. Key presses
 * become view-model commands: Enter runs ClosedCommand, and G as processed by the input method
 * runs ChangeCurrentPriceCommand.
 */
using PeltaLin.UIKit;
using PosTouch.ViewModels.Products.ProductSearch;
using System.Windows;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Products.ProductSearch
{
    /// <summary>
    /// CurrentPriceReminder.xaml 的交互逻辑
    /// </summary>
    public partial class CurrentPriceReminder : Window
    {
        /// <summary>
        /// Static, so all instances share it. It holds the model from the latest ShowDialog call,
        /// even after that call returns.
        /// </summary>
        private static CurrentPriceReminderViewModel tempViewModel;

        public CurrentPriceReminder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keys other than these two are left unhandled.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Return))
            {
                ViewCommandExecutor.RunCommand(tempViewModel.ClosedCommand);
                e.Handled = true;
            }
            else if (e.ImeProcessedKey.Equals(Key.G))
            {
                ViewCommandExecutor.RunCommand(tempViewModel.ChangeCurrentPriceCommand);
                e.Handled = true;
            }
        }

        public static bool? ShowDialog(CurrentPriceReminderViewModel pageViewModel)
        {
            try
            {
                CurrentPriceReminder view = new CurrentPriceReminder();
                tempViewModel = pageViewModel;
                view.DataContext = pageViewModel;
                pageViewModel.View = view;
                return view.ShowDialogEx();
            }

            finally
            {
                // Runs even when showing the window throws, so the model no longer refers to this
                // window once the call ends.
                pageViewModel.View = null;
            }

        }
    }
}
