/*
 * Handlers for a resource dictionary whose text box templates hold a Popup named "keyboard". A
 * mouse press on a text box opens that popup and records it in openPop, and a press on the
 * keyboard or a loss of focus closes it. The one openPop field is shared by every text box using
 * these handlers, so it holds only the most recently opened popup. A separate handler moves
 * keyboard focus to the txtTianMaoCouponSearch text box found two Grid levels above a pressed
 * Border.
 */
using PeltaLin.UIKit;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.Payments;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.PaymentViews {
    public partial class DQPaymentResourcesEvent:ResourceDictionary
    {
        //记录选中打开的那个popup
        Popup openPop = null;
        /// <summary>
        /// 验证值文本框获取焦点弹出键盘
        /// </summary>
        public void TextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox t1 = sender as TextBox;
            if (t1 != null && t1.Template != null)
            {
                // Every template using this handler must contain a Popup named keyboard, because
                // IsOpen is set on the lookup result directly.
                var pop = t1.Template.FindName("keyboard", t1) as Popup;
                pop.IsOpen = true;
                openPop = pop;
            }
        }

        /// <summary>
        /// 点击键盘关闭键盘
        /// </summary>
        public void Keybord_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This closes whichever popup was opened last, which need not be the one holding the
            // pressed keyboard.
            if (openPop != null)
            {
                openPop.IsOpen = false;
            }
        }
        
        /// <summary>
        /// 验证值文本框失去焦点关闭键盘
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t1 = sender as TextBox;
            if (t1 != null && t1.Template != null)
            {
                var pop = t1.Template.FindName("keyboard", t1) as Popup;
                pop.IsOpen = false;
            }
            // This also closes the last recorded popup, which can differ from t1's own popup if
            // another text box was pressed since.
            if (openPop != null)
            {
                openPop.IsOpen = false;
            }
        }

        /// <summary>
        /// 天猫扫码框获取焦点
        /// </summary>
        public void TianMao_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any exception from the tree walk or the focus calls is ignored.
            try
            {
                Border tempBox = sender as Border;
                if (tempBox != null)
                {
                    // This climbs from the Border to its nearest Grid ancestor and then to the
                    // next Grid above that. The search box name is looked up from that outer Grid.
                    Grid grid1 = VisualTreeHelperEx.FindSingleVisualParent<Grid>(tempBox);
                    if (grid1 != null)
                    {
                        Grid grid2 = VisualTreeHelperEx.FindSingleVisualParent<Grid>(grid1);
                        if (grid2 != null)
                        {
                            TextBox txtCode = grid2.FindName("txtTianMaoCouponSearch") as TextBox;
                            if (txtCode != null)
                            {
                                // Focus sets logical focus, and Keyboard.Focus also makes the box
                                // the keyboard target, so typed or scanned input goes there.
                                txtCode.Focus();
                                Keyboard.Focus(txtCode);
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }

}
