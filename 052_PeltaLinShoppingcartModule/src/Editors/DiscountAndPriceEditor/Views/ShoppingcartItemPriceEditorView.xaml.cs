/*
 * Code-behind for a dialog that edits a cart item's subtotal, discounted price and discount rate
 * through three text boxes and an on-screen numeric keyboard. Each keystroke restarts a 500 ms
 * timer and records which box changed. When the timer fires, OnTextBoxChanged parses that box and
 * passes the value to the matching view-model setter. If the setter rejects it, a toast is shown
 * and the box is reset to the view model's value. Confirming applies any pending edit first, with
 * alerts instead of toasts, and closes the window only when that edit and the view model's own
 * confirmation both succeed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.ShoppingcartModule.Editors.DiscountAndPriceEditor.ViewModels;
using PeltaLin.UIKit.Controls;
using PeltaLin.UIKit.ShortcutKey;
using PeltaLin.UIKit.Util;

namespace PeltaLin.ShoppingcartModule.Editors.DiscountAndPriceEditor.Views
{
    /// <summary>
    /// Interaction logic for ShoppingcartItemPriceEditorView.xaml
    /// </summary>
    public partial class ShoppingcartItemPriceEditorView : WindowPage
    {
        /// <summary>
        /// Box whose text changed but has not yet been applied; null means nothing is pending.
        /// OnConfirm treats a non-null value after flushing as an edit that could not be applied.
        /// </summary>
        private TextBoxEx changedTextBox = null;
        private DispatcherTimer timer = null;

        private ShoppingcartItemPriceAndQuantityEditorViewModel editorViewModel = null;

        public ShoppingcartItemPriceEditorView(IShoppingcart shoppingcartInstance, V_TicketItem shoppingcartItem)
        {
            InitializeComponent();

            Loaded += ShoppingcartItemPriceEditorView_Loaded;
            
            var calculator = new SubtotalCalculator();
            editorViewModel = new ShoppingcartItemPriceAndQuantityEditorViewModel(calculator);
            editorViewModel.InitShoppingcartItem(shoppingcartInstance, shoppingcartItem);
            pGrid.DataContext = editorViewModel;
            numKeyboard.ConfirmCommand = new ActionCommand(OnConfirm);
            numKeyboard.CancelCommand = new ActionCommand(OnCancel);

            // Debounce timer: every TextChanged handler stops and restarts it, so a value is
            // applied only after 500 ms without typing.
            timer = new DispatcherTimer();
            timer.Interval = System.TimeSpan.FromMilliseconds(500);
            timer.Tick += Timer_Tick;
        }

        /// <summary>
        /// Mode 1 focuses the subtotal and 2 the discounted price; 3 and any other value fall
        /// through to the discount rate.
        /// </summary>
        public void SetFocusMode(int mode)
        {
            switch (mode)
            {
                case 1:
                    txtSubtotal.Focus();
                    break;
                case 2:
                    txtDiscountedPrice.Focus();
                    break;
                case 3:
                default:
                    txtDiscountRate.Focus();
                    break;
            }
        }

        private void OnConfirm()
        {
            // Stopping the timer first keeps a late tick from re-applying the same edit after the
            // window closes.
            timer.Stop();
            OnTextBoxChanged(true);
            // Still set only when OnTextBoxChanged returned early: the text did not parse, or the
            // setter failed with an alert. The dialog then stays open with the user's text.
            if (changedTextBox != null)
            {
                return;
            }
            string error;
            // A false result with an empty error keeps the window open silently; a non-empty error
            // is shown in an alert owned by this page.
            if (!editorViewModel.OnConfirm(out error))
            {
                if (!string.IsNullOrEmpty(error))
                {
                    var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                    messageController.SetOwner(this);
                    messageController.Alert(error);
                }
                return;
            }
            CloseWindow();
        }

        private void Timer_Tick(object sender, System.EventArgs e)
        {
            OnTextBoxChanged(false);
        }

        public void OnTextBoxChanged(bool alert)
        {
            // Also called from the timer tick; stopping here keeps a direct call and a pending
            // tick from both applying the same edit.
            timer.Stop();

            // Empty text applies nothing but still reaches the reset at the end, so clearing a box
            // never blocks confirmation.
            if (changedTextBox != null && !string.IsNullOrEmpty(changedTextBox.Text))
            {
                decimal textBoxDecimalValue;
                // Unparseable text returns without clearing changedTextBox, leaving the edit
                // pending.
                if (!decimal.TryParse(changedTextBox.Text, out textBoxDecimalValue))
                {
                    return;
                }

                switch (changedTextBox.Name)
                {
                    case "txtDiscountedPrice":
                        // Comparing with the two-decimal rounding skips unchanged text. For
                        // example, a stored 12.3456 is shown as "12.35", and leaving that text
                        // alone does not overwrite 12.3456 with 12.35.
                        if (textBoxDecimalValue != Math.Round(editorViewModel.DiscountedPrice,2))
                        {
                            string error;
                            if (!editorViewModel.SetDiscountedPrice(textBoxDecimalValue, out error))
                            {
                                if (!string.IsNullOrEmpty(error))
                                {
                                    // In alert mode (confirming) the method returns before
                                    // restoring the text and before clearing changedTextBox, so
                                    // OnConfirm sees the edit as unapplied. In toast mode it falls
                                    // through to restore the previous value.
                                    if (alert)
                                    {
                                        InstanceFactory.Current.GetInstance<IMessageController>().Alert(error);
                                        return;
                                    }
                                    else
                                    {
                                        if (Toast != null)
                                        {
                                            Toast.Show(error, null, "Theme.ToastPresenter.IconTextStyle1");
                                        }
                                    }
                                }

                                //recover to the origin text
                                txtDiscountedPrice.SetCurrentValue(TextBox.TextProperty, editorViewModel.DiscountedPrice.ToString("0.00"));
                                txtDiscountedPrice.SelectAll();
                            }
                        }
                        break;
                    case "txtDiscountRate":
                        // The rate is shown and compared with no decimals, so a stored 85 shown as
                        // "85" is not re-sent.
                        if (textBoxDecimalValue != Math.Round(editorViewModel.DiscountRate, 0))
                        {
                            string error;
                            if (!editorViewModel.SetDiscountRate(textBoxDecimalValue, out error))
                            {
                                if (!string.IsNullOrEmpty(error))
                                {
                                    if (alert)
                                    {
                                        InstanceFactory.Current.GetInstance<IMessageController>().Alert(error);
                                        return;
                                    }
                                    else
                                    {
                                        if (Toast != null)
                                        {
                                            Toast.Show(error, null, "Theme.ToastPresenter.IconTextStyle1");
                                        }
                                    }
                                }
                                //recover to the origin text
                                txtDiscountRate.SetCurrentValue(TextBox.TextProperty, editorViewModel.DiscountRate.ToString("0"));
                                txtDiscountRate.SelectAll();
                            }
                        }
                        break;
                    case "txtSubtotal":
                        if (textBoxDecimalValue != Math.Round(editorViewModel.Subtotal, 2))
                        {
                            string error;
                            // The subtotal is applied through SetSubtotalForDiscount, and its
                            // rejection is handled the same way as the other two boxes.
                            if (!editorViewModel.SetSubtotalForDiscount(textBoxDecimalValue, out error))
                            {
                                if (!string.IsNullOrEmpty(error))
                                {
                                    if (alert)
                                    {
                                        InstanceFactory.Current.GetInstance<IMessageController>().Alert(error);
                                        return;
                                    }
                                    else
                                    {
                                        if (Toast != null)
                                        {
                                            Toast.Show(error, null, "Theme.ToastPresenter.IconTextStyle1");
                                        }
                                    }
                                }

                                //recover to the origin text
                                txtSubtotal.SetCurrentValue(TextBox.TextProperty, editorViewModel.Subtotal.ToString("0.00"));
                                txtSubtotal.SelectAll();
                            }
                        }
                        break;
                }
            }
            // Reached after success, after a toast-and-restore, after empty text, or when the
            // parsed value equals the displayed one.
            changedTextBox = null;
        }

        private void ShoppingcartItemPriceEditorView_Loaded(object sender, RoutedEventArgs e)
        {
            // If the page has no window handle yet, GetValueOrDefault hands the view model a zero
            // handle.
            editorViewModel.SetOwner(this.GetWindowHandle().GetValueOrDefault());
            // The shortcuts are registered on Loaded, alongside the keyboard's commands. They call
            // the same OnCancel and OnConfirm, so hotkeys and keyboard buttons behave identically.
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.Cancel, OnCancel));
            this.AddShortcutKeyPreview(new PeltaLinShortcutKeyInfo(HotKeyActionType.Confirm, OnConfirm));
        }

        private void OnCancel()
        {
            CloseWindow();
        }

        /// <summary>
        /// Each box's handler only marks itself pending and restarts the timer; the parsing waits
        /// for the tick or for confirmation.
        /// </summary>
        private void txtSubtotal_TextChanged(object sender, TextChangedEventArgs e)
        {
            timer.Stop();
            changedTextBox = txtSubtotal;
            timer.Start();
        }

        private void txtDiscountRate_TextChanged(object sender, TextChangedEventArgs e)
        {
            timer.Stop();
            changedTextBox = txtDiscountRate;
            timer.Start();
        }

        private void txtDiscountedPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            timer.Stop();
            changedTextBox = txtDiscountedPrice;
            timer.Start();
        }

        /// <summary>
        /// Closing here discards any pending edit that the timer has not yet applied.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }
    }
}
