/*
 * Shows a modal cashier selector for discarding inventory, optionally owned by a native window
 * handle, and lets the keyboard drive the list: Up and Down move the view model's selection and
 * scroll to it, Return runs the confirm command. The view model sees the window through its Window
 * property only while the dialog is shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using PosTouch.ViewModels.DiscardInventory;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Util;

namespace PosTouch.Views.ChildViews.DiscardInventory
{
    /// <summary>
    /// DiscardCashierSelectorView.xaml 的交互逻辑
    /// </summary>
    public partial class DiscardCashierSelectorView : WindowEx
    {
        DiscardCashierSelectorViewModel ViewModel = null;

        public DiscardCashierSelectorView()
        {
            InitializeComponent();
            this.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(DiscardCashierSelectorView_PreviewKeyDown);
            this.Loaded += DiscardCashierSelectorView_Loaded;
        }

        public static Nullable<bool> ShowSelectorDialog(DiscardCashierSelectorViewModel viewModel, IntPtr? ownerIntPtr = null)
        {
            try
            {
                var dialog = new DiscardCashierSelectorView();
                dialog.DataContext = viewModel;
                dialog.ViewModel = viewModel;
                viewModel.Window = dialog;                
                // A null handle or IntPtr.Zero leaves the dialog without an owner.
                if (ownerIntPtr != null && ownerIntPtr != IntPtr.Zero)
                {
                    dialog.SetOwner(ownerIntPtr.Value);
                }
                return dialog.ShowDialogEx();
            }
            finally
            {
                // Cleared even if showing throws, so the view model does not keep the closed
                // dialog.
                viewModel.Window = null;
            }
        }

        private void DiscardCashierSelectorView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus starts in the search box, so typing searches straight away.
            this.tbSearch.Focus();
        }

        private void DiscardCashierSelectorView_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // If the items control's first visual child is not a ScrollViewer the cast gives null
            // and the calls below skip scrolling.
            var child = VisualTreeHelper.GetChild(itemsControl, 0) as ScrollViewer;
            if (e.Key == Key.Up)
            {
                ViewModel.Previous();
                // After the selection moves, the list scrolls to 48 times the selected index;
                // index 3 gives offset 144.
                int index = ViewModel.CashierItemViewModels.IndexOf(ViewModel.CashierItemViewModels.FirstOrDefault(o => o.IsSelected));
                child?.ScrollToVerticalOffset(48 * index);
            }
            else if (e.Key == Key.Down)
            {
                ViewModel.Next();
                int index = ViewModel.CashierItemViewModels.IndexOf(ViewModel.CashierItemViewModels.FirstOrDefault(o => o.IsSelected));
                child?.ScrollToVerticalOffset(48 * index);
            }
            else if (e.Key == Key.Return)
            {
                // Being a window preview handler, Return confirms whichever control holds focus.
                ViewModel.SureCommand.RunCommand();
            }
        }
    }
}
