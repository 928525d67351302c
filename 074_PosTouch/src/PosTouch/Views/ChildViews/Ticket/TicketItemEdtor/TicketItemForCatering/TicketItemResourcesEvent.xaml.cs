/*
 * Code-behind for a resource dictionary that drives the pop-up number keyboards of a ticket item's
 * edit panel. When the panel's Grid loads, the templated popup of each named text box is collected
 * into popupKeyboards, tab order and initial focus are set from the view model's TicketItemFocus,
 * and the window's Deactivated event is hooked. Clicking a text box opens only its own popup,
 * while losing focus, pressing on a keyboard or deactivating the window closes all of them. The
 * view model captured at load time in ticketItem is later used to filter decimal input and to gate
 * the remark tap.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Orders;
using PeltaLin.Infrastructure.Data.Log;
using PosTouch.ViewModels.Keyboards;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.ViewModels.TicketViewModels.TicketItemForRetail;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForCatering
{
    public partial class TicketItemResourcesEvent : ResourceDictionary
    {
        /// <summary>
        /// Set only when the panel's Grid loads with a TicketItemForRetailViewModel as its
        /// DataContext. Until then, the input filter and the remark handler do nothing.
        /// </summary>
        private TicketItemForRetailViewModel ticketItem;

        #region 弹出键盘
        /// <summary>
        /// 键盘容器
        /// </summary>
        private Dictionary<string, Popup> popupKeyboards { get; set; }

        /// <summary>
        /// 窗体视图加载时设置键盘
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void TicketItemRightContentView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setup expects the panel's root Grid as sender; any other sender skips all of it,
                // including the creation of popupKeyboards.
                Grid grid = sender as Grid;
                if (grid != null)
                {
                    Window window = Window.GetWindow(grid);
                    if (window != null)
                    {
                        // Popups are separate top-level windows, so they are closed when the
                        // owning window loses activation.
                        window.Deactivated += this.TicketItemResourcesEvent_Deactivated;
                    }
                    //右侧
                    popupKeyboards = new Dictionary<string, Popup>();
                    // Each box is fetched by element name. The variable names differ from the
                    // element names: txtDiscountAmount holds the box named txtDiscountRate, and
                    // txtDiscountPrice holds the one named txtDiscountRateAmount.
                    TextBox txtDiscountAmount = grid.FindName("txtDiscountRate") as TextBox;
                    AddKeyboard(txtDiscountAmount);
                    TextBox txtDiscountPrice = grid.FindName("txtDiscountRateAmount") as TextBox;
                    AddKeyboard(txtDiscountPrice);
                    TextBox txtSellPrice = grid.FindName("txtCurrentSellPrice") as TextBox;
                    AddKeyboard(txtSellPrice);
                    TextBox txtNumber = grid.FindName("txtNumber") as TextBox;
                    AddKeyboard(txtNumber);
                    TextBox txtTotalPrice = grid.FindName("txtSubTotalPrice") as TextBox;
                    AddKeyboard(txtTotalPrice);
                    TextBox txtGift = grid.FindName("txtGiftNumber") as TextBox;
                    AddKeyboard(txtGift);

                    // The tab order runs discount rate, discount amount, current sell price,
                    // number and subtotal; the gift box gets no explicit index. If a box was not
                    // found, setup stops here and ends in the catch below.
                    txtDiscountAmount.TabIndex = 1;
                    txtDiscountPrice.TabIndex = 2;
                    txtSellPrice.TabIndex = 3;
                    txtNumber.TabIndex = 4;
                    txtTotalPrice.TabIndex = 5;

                    var dataModel = grid.DataContext;
                    if (dataModel != null && dataModel is TicketItemForRetailViewModel)
                    {
                        // The view model is kept in ticketItem for the input filter and the remark
                        // handler.
                        var viewmodel = ticketItem = dataModel as TicketItemForRetailViewModel;
                        // For example, a TicketItemFocus of DiscountRate focuses the
                        // txtDiscountRate box and selects all its text, so the first key typed
                        // replaces the value. Any value not listed falls to the quantity box
                        // txtNumber.
                        switch (viewmodel.TicketItemFocus)
                        {
                            case TicketItemFocusEnum.DiscountPrice:
                                txtDiscountPrice.Focus();
                                txtDiscountPrice.SelectAll();
                                break;

                            case TicketItemFocusEnum.DiscountRate:
                                txtDiscountAmount.Focus();
                                txtDiscountAmount.SelectAll();
                                break;

                            case TicketItemFocusEnum.SellPrice:
                                txtSellPrice.Focus();
                                txtSellPrice.SelectAll();
                                break;

                            case TicketItemFocusEnum.Gift:
                                txtGift.Focus();
                                txtGift.SelectAll();
                                break;

                            default:
                                txtNumber.Focus();
                                txtNumber.SelectAll();
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the panel still loads.
                LoggerFactory.GetLogger().Error("商品详情焦点设置失败 ex：" + ex);
            }
        }

        /// <summary>
        /// 添加键盘
        /// </summary>
        /// <param name="textBox"></param>
        private void AddKeyboard(TextBox textBox)
        {
            if (textBox != null)
            {
                // The popup is the part named keyboard inside the text box's control template, so
                // the template must already be applied. Boxes whose template has no such part are
                // not registered.
                Popup popup = textBox.Template.FindName("keyboard", textBox) as Popup;
                if (popup != null)
                {
                    if (popupKeyboards == null)
                        popupKeyboards = new Dictionary<string, Popup>();
                    // Entries are keyed by the text box's Name, so a second box with the same name
                    // keeps the first popup.
                    if (!popupKeyboards.ContainsKey(textBox.Name))
                        popupKeyboards.Add(textBox.Name, popup);
                }
            }
        }

        /// <summary>
        /// Closes every registered popup. TextBox_LostFocus and the window Deactivated handler do
        /// the same for their own events.
        /// </summary>
        public void Keybord_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            foreach (var item in popupKeyboards)
            {
                item.Value.IsOpen = false;
            }
        }

        /// <summary>
        /// 窗体失去焦点隐藏键盘
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void TicketItemResourcesEvent_Deactivated(object sender, EventArgs e)
        {
            foreach (var item in popupKeyboards)
            {
                item.Value.IsOpen = false;
            }
        }

        /// <summary>
        /// 文本框失去焦点隐藏键盘
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            foreach (var item in popupKeyboards)
            {
                item.Value.IsOpen = false;
            }
        }

        /// <summary>
        /// 点击文本框展开键盘
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        public void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the popup registered under the clicked box's Name and closes all others, so at
            // most one registered keyboard is visible.
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                foreach (var item in popupKeyboards)
                {
                    if (item.Key == textBox.Name)
                    {
                        // SystemParameters.MenuDropAlignment is true when menus drop right-aligned
                        // to their item, a handedness setting. In that case the keyboard is placed
                        // to the left of the box; otherwise it goes to the right.
                        if (SystemParameters.MenuDropAlignment)
                        {
                            item.Value.Placement = PlacementMode.Left;
                        }
                        else
                        {
                            item.Value.Placement = PlacementMode.Right;
                        }
                        item.Value.IsOpen = true;
                        item.Value.Focus();
                    }
                    else
                    {
                        item.Value.IsOpen = false;
                    }
                }
                // Presses that originate on a Button or Popup do not refocus the box. Otherwise
                // the box gets focus and all its text is selected, unless it already is, so the
                // next digit replaces the value.
                if ((!(e.OriginalSource is Button) && !(e.OriginalSource is Popup) && textBox.SelectionLength != textBox.Text.Length))
                {
                    textBox.Focus();
                    textBox.SelectAll();
                }
            }
        }

        #endregion 弹出键盘

        public void txtNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The filter applies only in the PC_POS_Special_DQ edition running the Retail industry
            // version; in every other case this handler blocks nothing.
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_DQ" && PosClientContext.IndustryVersion == IndustryVersion.Retail)
            {
                if (ticketItem != null)
                {
                    if (!ticketItem.IsWeighProduct)
                    {
                        // For items not sold by weight, a typed "." is rejected so the quantity
                        // stays whole, while weighed items keep decimals. Nothing is blocked
                        // before Loaded has set ticketItem.
                        if (e.Text == ".")
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
        }

        private void txtRemark_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var g = sender as Grid;
            if (g == null)
                return;
            // The command comes from the Grid's own DataContext, but it runs only after the
            // panel's Loaded handler has set ticketItem.
            if (g != null && ticketItem != null)
            {
                var item = g.DataContext as TicketItemForRetailViewModel;
                if (item != null)
                {
                    ViewCommandExecutor.RunCommand(item.QuickPhraseRemarkCommand, null);
                    // Marking the event handled stops the press from reaching handlers further
                    // along the route.
                    e.Handled = true;
                }
            }
        }
    }
}
