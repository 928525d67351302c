/*
 * Hosts the prepaid card purchase dialog. On load it moves the view model's payment methods panel
 * into this window's placeholder and calls OnShown; on close it disables scan gun input on both
 * card number boxes and calls OnClosed. Card reading targets either the start or the end card
 * number: F11 passes whether the end box holds focus now, while the read button passes a flag that
 * follows whichever box last got keyboard focus. Focusing a box also tells the view model the read
 * target and switches scan gun input for that box according to IsInput.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ScanGun;
using PosTouch.ViewModels.PrePaidCard.PrePaidCardBuy;

namespace PosTouch.Views.ChildViews.PrePaidCard.PrePaidCardBuy
{
    public partial class PrePaidCardBuyWindow : WindowEx
    {
        /// <summary>
        /// Set true when the end box gets focus and false when the start box does; starts false, so
        /// the button targets the start number until the end box is focused.
        /// </summary>
        private bool writeEndCardNumberOnReadButton;

        public PrePaidCardBuyWindow()
        {
            InitializeComponent();

            Loaded += PrePaidCardBuyWindow_Loaded;
            Closed += PrePaidCardBuyWindow_Closed;
            PreviewKeyDown += PrePaidCardBuyWindow_PreviewKeyDown;
        }

        public static Boolean? ShowDialog(PrePaidCardBuyViewModel viewModel)
        {
            try
            {
                PrePaidCardBuyWindow window = new PrePaidCardBuyWindow();
                window.DataContext = viewModel;
                // The view model holds this window only during ShowDialogEx; the finally block
                // clears it even if showing throws.
                viewModel.Window = window;

                return window.ShowDialogEx();
            }
            finally
            {
                viewModel.Window = null;
            }
        }

        private void PrePaidCardBuyWindow_Loaded(Object sender, RoutedEventArgs e)
        {
            PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
            // Called before the null check because LoadPaymentMethodsPanel itself returns at once
            // for a null view model.
            LoadPaymentMethodsPanel(viewModel);
            if (viewModel != null)
                viewModel.OnShown();
        }

        private void LoadPaymentMethodsPanel(PrePaidCardBuyViewModel viewModel)
        {
            if (viewModel == null || viewModel.PaymentModuleProxy == null)
                return;

            FrameworkElement panel = viewModel.PaymentModuleProxy.PaymentMethodsPanel;
            if (panel == null)
                return;

            // The button sizes 145 and 50 are set on every load, even when the panel is already
            // hosted here.
            panel.SetValue(PaymentOptions.PaymentMethodButtonWidthProperty, 145d);
            panel.SetValue(PaymentOptions.PaymentMethodButtonHeightProperty, 50d);

            Panel oldPanel = panel.Parent as Panel;
            // Already hosted here, so it is left in place rather than removed and re-added.
            if (oldPanel == PaymentMethodsPlaceholder)
                return;

            // A WPF element can have only one logical parent, so it must leave its old Panel
            // before being added here.
            if (oldPanel != null)
                oldPanel.Children.Remove(panel);

            // Clears any other children so the placeholder holds only this panel.
            PaymentMethodsPlaceholder.Children.Clear();
            PaymentMethodsPlaceholder.Children.Add(panel);
        }

        private void PrePaidCardBuyWindow_Closed(Object sender, EventArgs e)
        {
            ScanGunManager.SetInputMode(StartCardTextBox, ScanGunInputMode.Disable);
            ScanGunManager.SetInputMode(EndCardTextBox, ScanGunInputMode.Disable);

            PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
            if (viewModel != null)
                viewModel.OnClosed();
        }

        private void SearchTextBox_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
                if (viewModel != null)
                    viewModel.SearchByEnter();

                // Marked handled so Enter goes no further once the search has run.
                e.Handled = true;
            }
        }

        private void PrePaidCardBuyWindow_PreviewKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F11)
            {
                PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
                // Decided by live focus: F11 pressed while in the end box reads into the end
                // number, anywhere else into the start number.
                if (viewModel != null)
                    viewModel.ReadCardByShortcut(EndCardTextBox.IsKeyboardFocusWithin);

                // Marked handled in the preview pass so child controls never receive F11.
                e.Handled = true;
            }
        }

        private void ReadCardButton_Click(Object sender, RoutedEventArgs e)
        {
            PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
            // Uses the remembered flag rather than current focus, so the target is the box focused
            // last before the click.
            if (viewModel != null)
                viewModel.ReadCardByShortcut(writeEndCardNumberOnReadButton);
        }

        private void StartCardTextBox_GotKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            writeEndCardNumberOnReadButton = false;

            PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
            if (viewModel != null)
            {
                viewModel.SetReadCardTarget(false);
                SetCardNumberInputMode(StartCardTextBox, viewModel);
            }
        }

        private void EndCardTextBox_GotKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            writeEndCardNumberOnReadButton = true;

            PrePaidCardBuyViewModel viewModel = DataContext as PrePaidCardBuyViewModel;
            if (viewModel != null)
            {
                viewModel.SetReadCardTarget(true);
                SetCardNumberInputMode(EndCardTextBox, viewModel);
            }
        }

        private void SetCardNumberInputMode(TextBoxEx textBox, PrePaidCardBuyViewModel viewModel)
        {
            // IsInput true disables scan gun input for the box; false enables it in the
            // EnableInStockIn mode.
            ScanGunManager.SetInputMode(textBox, viewModel.IsInput ? ScanGunInputMode.Disable : ScanGunInputMode.EnableInStockIn);
        }
    }
}
