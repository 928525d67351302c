/*
 * Code-behind for the product list of the appointment form. Toolbar buttons call the panel's
 * AppointmentDetailViewModel, while row buttons act on the row's own DataContext, tried first as
 * AppointmentProductDisplayItemViewModel and then as AppointmentProductViewModel. Greeting
 * selection loads enabled dictionary entries, opens an editor dialog, and writes the result back
 * through a setter delegate for whichever row type was found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Collections.Generic;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking.WPF
{
    public partial class AppointmentDetailProductsPanel : UserControl
    {
        public AppointmentDetailProductsPanel()
        {
            InitializeComponent();
        }

        private AppointmentDetailViewModel ViewModel
        {
            get { return DataContext as AppointmentDetailViewModel; }
        }

        private void AddProductButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.AddProduct();
            }
        }

        private void ScanCouponButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The scan dialog gets this panel's window handle as its owner, which is
                // IntPtr.Zero when the panel is not inside a window.
                ViewModel.ScanGroupPurchaseCoupon(GetOwnerHandle());
            }
        }

        private IntPtr GetOwnerHandle()
        {
            var window = Window.GetWindow(this);
            return window == null ? IntPtr.Zero : new System.Windows.Interop.WindowInteropHelper(window).Handle;
        }

        private void AddCustomImagesButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // A row bound to a display item is handled first and returns, so the product view
            // model is tried only for other rows; any other context does nothing.
            var displayItem = button?.DataContext as AppointmentProductDisplayItemViewModel;
            if (displayItem != null)
            {
                displayItem.AddCustomImages();
                return;
            }

            var product = button?.DataContext as AppointmentProductViewModel;
            if (product != null)
            {
                product.AddCustomImages();
            }
        }

        private void RemoveTicketItemButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var displayItem = button?.DataContext as AppointmentProductDisplayItemViewModel;
            if (displayItem != null)
            {
                displayItem.RemoveTicketItem();
                return;
            }

            var product = button?.DataContext as AppointmentProductViewModel;
            if (product != null)
            {
                product.RemoveTicketItem();
            }
        }

        private void ProductPrice_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;
            var displayItem = element?.DataContext as AppointmentProductDisplayItemViewModel;
            if (displayItem != null)
            {
                displayItem.ProductPrice();
                // Marking the click handled stops the mouse-down from bubbling to parent elements
                // after the price action has run; an unmatched context leaves it unhandled.
                e.Handled = true;
                return;
            }

            var product = element?.DataContext as AppointmentProductViewModel;
            if (product != null)
            {
                product.ProductPrice();
                e.Handled = true;
            }
        }

        private void SelectGreetingsButton_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var displayItemViewModel = button?.DataContext as AppointmentProductDisplayItemViewModel;
            if (displayItemViewModel != null)
            {
                // The setter lambda writes the chosen text back to the same row object that
                // supplied the current greeting.
                SelectGreetings(
                    displayItemViewModel.Greetings,
                    displayItemViewModel.IsEanbaleQuantity,
                    value => displayItemViewModel.Greetings = value);
                return;
            }

            var productViewModel = button?.DataContext as AppointmentProductViewModel;
            if (productViewModel != null)
            {
                SelectGreetings(productViewModel.Greetings, productViewModel.IsEanbaleQuantity, value => productViewModel.Greetings = value);
            }
        }

        /// <summary>
        /// Does nothing when the row's IsEanbaleQuantity is false or no setter is given.
        /// </summary>
        private void SelectGreetings(string currentGreetings, bool canEdit, System.Action<string> applyGreetings)
        {
            if (!canEdit || applyGreetings == null)
            {
                return;
            }

            var systemDicts = new List<BakingSystemDictDataModel>();
            var msg = string.Empty;
            // Entries for dictionary type 2 are queried behind the WPF wait dialog, and msg keeps
            // any service message for the empty case below.
            WaitingWorkerThread.LockForWPF("系统正在加载祝福语，请稍后...".Localize(), () =>
            {
                var asv = ObjectsContainer.GetObject<IAppointmentServices>(false);
                systemDicts = asv.QueryEnabledSystemDictData(2, ref msg);
                return true;
            });

            // With no entries, the service message is shown, or a default notice when it is blank,
            // and no editor opens.
            if (systemDicts == null || systemDicts.Count == 0)
            {
                AppMessageBox.Show(string.IsNullOrWhiteSpace(msg) ? "暂无可用祝福语".Localize() : msg, System.Windows.Forms.FormStartPosition.CenterScreen);
                return;
            }

            var viewModel = new AppointmentGreetingsEditorViewModel(currentGreetings, systemDicts);
            var result = AppointmentGreetingsEditorWindow.ShowDialog(viewModel);
            // Only an explicit true result applies the text; a cancelled or closed dialog leaves
            // the greeting as it was.
            if (result == true)
            {
                applyGreetings(viewModel.Greetings);
            }
        }
    }
}
