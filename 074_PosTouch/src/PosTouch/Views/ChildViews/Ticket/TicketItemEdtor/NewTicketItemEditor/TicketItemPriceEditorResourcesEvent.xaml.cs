/*
 * Event handlers for a resource dictionary of ticket item editor templates. The two Loaded
 * handlers set the tab order on named text boxes, store the bound retail ticket item in the shared
 * ticketItem field, and move focus to the box that the item's TicketItemFocus names. The
 * decimal-point input filter, the two weight buttons and the remark grid act only after a Loaded
 * handler has stored an item. Pressing Return in a bound text box runs that box's item
 * ConfirmCommand.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Orders;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TicketItemForRetailViewModel = PosTouch.ViewModels.TicketViewModels.TicketItemForRetail.TicketItemForRetailViewModel;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.NewTicketItemEditor {
    /// TicketItemPriceEditorResources.xaml 的交互逻辑
    public partial class TicketItemPriceEditorResourcesEvent : ResourceDictionary {
        /// <summary>
        /// Each Loaded event overwrites this, so later handlers act on the most recently loaded
        /// item, not necessarily on the item behind the control that raised the event.
        /// </summary>
        private TicketItemForRetailViewModel ticketItem;
        private void TicketItemRightContentView_Loaded(object sender, RoutedEventArgs e) {
            //控件加载完成后设置控件Tab键的顺序
            try {
                // The Loaded sender is the template's root Grid; FindName resolves the named boxes
                // within that template's name scope.
                Grid table = sender as Grid;
                if (table != null) {
                    TextBox txtDiscountRate = table.FindName("txtDiscountRate") as TextBox;
                    TextBox txtDiscountRateAmount = table.FindName("txtDiscountRateAmount") as TextBox;
                    TextBox txtCurrentSellPrice = table.FindName("txtCurrentSellPrice") as TextBox;
                    TextBox txtNumber = table.FindName("txtNumber") as TextBox;
                    TextBox txtSubTotalPrice = table.FindName("txtSubTotalPrice") as TextBox;

                    // Unlike the other boxes, the gift number box gets no tab index and is
                    // null-checked before it is focused.
                    TextBox txtGiftNumber = table.FindName("txtGiftNumber") as TextBox;

                    // Tab order is rate, rate amount, sell price, quantity, subtotal. If a named
                    // box is missing, the null reference is caught and logged below, and no focus
                    // is set.
                    txtDiscountRate.TabIndex = 1;
                    txtDiscountRateAmount.TabIndex = 2;
                    txtCurrentSellPrice.TabIndex = 3;
                    txtNumber.TabIndex = 4;
                    txtSubTotalPrice.TabIndex = 5;

                    object databindingObj = table.DataContext;
                    if (databindingObj != null && databindingObj is TicketItemForRetailViewModel) {
                        // Stores the item for the input filter, weight button and remark handlers
                        // further down.
                        TicketItemForRetailViewModel model = ticketItem = databindingObj as TicketItemForRetailViewModel;
                        //DQ取餐器需求
                        if (model.IsWeightProductShowOldModeChoose) {
                            txtNumber = table.FindName("txtNumberWeight") as TextBox;
                            txtNumber.TabIndex = 4;
                        }
                        // Under the PC_POS_Special_TALLENOR edition no initial focus is set; the
                        // tab order still applies.
                        if (PosClientContext.ApplicationEdition != "PC_POS_Special_TALLENOR") {
                            // SelectAll after Focus means the first keystroke replaces the whole
                            // value; for example, PRICE focuses the rate amount box.
                            switch (model.TicketItemFocus) {
                                case TicketItemFocusEnum.PRICE:
                                    txtDiscountRateAmount.Focus();
                                    txtDiscountRateAmount.SelectAll();
                                    break;
                                case TicketItemFocusEnum.RATE:
                                    txtDiscountRate.Focus();
                                    txtDiscountRate.SelectAll();
                                    break;
                                case TicketItemFocusEnum.SELLPRICE:
                                    txtCurrentSellPrice.Focus();
                                    txtCurrentSellPrice.SelectAll();
                                    break;

                                // 说明：DQ满赠功能，赠送数量文本框获取物理键盘的焦点
                                case TicketItemFocusEnum.GIFTNUMBER:
                                    if (txtGiftNumber != null) {
                                        txtGiftNumber.Focus();
                                        txtGiftNumber.SelectAll();
                                    }
                                    break;
                                // Any focus value without its own case goes to the quantity box,
                                // or to the weight box chosen above.
                                default:
                                    System.Windows.Input.Keyboard.Focus((IInputElement)txtNumber);
                                    txtNumber.SelectAll();
                                    break;
                            }
                        }
                    }
                }
            } catch (Exception exception) {
                LoggerFactory.GetLogger().Error("商品详情焦点设置失败 ex：" + exception);
            }
        }

        /// <summary>
        /// A reduced variant for the old-mode template: only sell price, quantity and subtotal get
        /// a tab order, and SELLPRICE is the only focus value with its own target.
        /// </summary>
        private void TicketItemOldModeView_Loaded(object sender, RoutedEventArgs e) {
            //控件加载完成后设置控件Tab键的顺序
            try {
                Grid table = sender as Grid;
                if (table != null) {
                    TextBox txtCurrentSellPrice = table.FindName("txtCurrentSellPrice") as TextBox;
                    TextBox txtNumber = table.FindName("txtNumber") as TextBox;
                    TextBox txtSubTotalPrice = table.FindName("txtSubTotalPrice") as TextBox;

                    txtCurrentSellPrice.TabIndex = 1;
                    txtNumber.TabIndex = 2;
                    txtSubTotalPrice.TabIndex = 3;

                    object databindingObj = table.DataContext;
                    if (databindingObj != null && databindingObj is TicketItemForRetailViewModel) {
                        TicketItemForRetailViewModel model = ticketItem = databindingObj as TicketItemForRetailViewModel;
                        //DQ取餐器需求
                        if (model.IsWeightProductShowOldModeChoose) {
                            txtNumber = table.FindName("txtNumberWeight") as TextBox;
                            // Here the weight box takes index 4, after the subtotal's 3, whereas
                            // in the main template it shares 4 with the quantity box.
                            txtNumber.TabIndex = 4;
                        }

                        switch (model.TicketItemFocus) {
                            case TicketItemFocusEnum.SELLPRICE:
                                txtCurrentSellPrice.Focus();
                                txtCurrentSellPrice.SelectAll();
                                break;
                            default:
                                // Sets keyboard focus and then logical focus before selecting all
                                // of the text.
                                System.Windows.Input.Keyboard.Focus((IInputElement)txtNumber);
                                txtNumber.Focus();
                                txtNumber.SelectAll();
                                break;
                        }
                    }
                }
            } catch (Exception exception) {
                LoggerFactory.GetLogger().Error("商品详情焦点设置失败 ex：" + exception);
            }
        }

        /// <summary>
        /// Applies only to the DQ edition in catering mode once an item is stored. For a
        /// non-weighed product a typed decimal point is swallowed, so typing "1.5" enters "15".
        /// Weighed products accept the point.
        /// </summary>
        public void txtNumber_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ" && PosClientContext.IndustryVersion == IndustryVersion.Catering) {
                if (ticketItem != null) {
                    if (!ticketItem.IsWeighProduct) {
                        if (e.Text == ".") e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Acts on key-up of Return only, using the sender's own data context rather than the
        /// stored item. Any exception from the command is discarded.
        /// </summary>
        public void TxtBox_PreviewKeyUp(object sender, KeyEventArgs e) {
            try {
                if (e.Key == Key.Return) {
                    TextBox textBox = sender as TextBox;
                    if (textBox != null && textBox.DataContext != null) {
                        TicketItemForRetailViewModel model = textBox.DataContext as TicketItemForRetailViewModel;
                        if (model != null) {
                            ViewCommandExecutor.RunCommand(model.ConfirmCommand);
                            e.Handled = true;
                        }
                    }
                }
            } catch {
            }
        }

        /// 重量称输入提示事件
        private void ButtonInputClick(object sender, RoutedEventArgs e) {
            // The button and the weight box must share the same parent Grid. Selecting all the
            // text lets new weight input replace the old value.
            Button button = sender as Button;
            if (button == null) return;
            var grid = button.Parent as Grid;
            if (grid != null && ticketItem != null) {
                TextBox txtNumberWeight = grid.FindName("txtNumberWeight") as TextBox;
                txtNumberWeight.Focus();
                txtNumberWeight.SelectAll();
            }
        }
        /// 重量称去皮事件
        private void ButtonWeightClick(object sender, RoutedEventArgs e) {
            // Unlike the input button, this puts the caret at the end of the weight text without
            // selecting it, so new input is appended.
            Button button = sender as Button;
            if (button == null) return;
            var grid = button.Parent as Grid;
            if (grid != null && ticketItem != null) {
                TextBox txtNumberWeight = grid.FindName("txtNumberWeight") as TextBox;
                txtNumberWeight.Focus();
                txtNumberWeight.Select(txtNumberWeight.Text.Length, 0);
            }
        }
        /// 备注
        private void txtRemark_MouseDown(object sender, MouseButtonEventArgs e) {
            // The command comes from the Grid's own data context; the stored ticketItem only
            // decides whether it runs at all.
            Grid txtRemark = sender as Grid;
            if (txtRemark == null) return;
            if (txtRemark != null && ticketItem != null) {
                TicketItemForRetailViewModel model = txtRemark.DataContext as TicketItemForRetailViewModel;
                if (model != null) {
                    ViewCommandExecutor.RunCommand(model.QuickPhraseRemarkCommand);
                    e.Handled = true;
                }
            }
        }
    }
}
