/*
 * Pressing a text box opens the Popup named "keyboard" in its template and stores it in openPop.
 * Pressing the keyboard closes the stored popup, and losing focus closes both the text box's own
 * popup and the stored one. openPop is shared by all text boxes and keeps only the latest.
 */
using PeltaLin.UIKit;
using PosTouch.ViewModels.Payments;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.PaymentViews { 
    public partial class TallenorPaymentResourcesEvent:ResourceDictionary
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
            // Only the last opened popup is tracked, so this closes it no matter which keyboard
            // was pressed.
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
            // This covers focus leaving one text box after another text box's popup was opened.
            if (openPop != null)
            {
                openPop.IsOpen = false;
            }
        }
    }

}
