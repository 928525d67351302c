/*
 * Resource dictionary handler that, when a text box is pressed, opens the Popup named "keyboard"
 * in its template and stores it in openPop.
 */
using PeltaLin.UIKit;
using PosTouch.ViewModels.Payments;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.PaymentViews { 
    public partial class PaymentResourcesEvent:ResourceDictionary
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
                // Any template using this handler must contain a Popup named keyboard, since
                // IsOpen is set on the result directly.
                var pop = t1.Template.FindName("keyboard", t1) as Popup;
                pop.IsOpen = true;
                openPop = pop;
            }
        }
    }

}
