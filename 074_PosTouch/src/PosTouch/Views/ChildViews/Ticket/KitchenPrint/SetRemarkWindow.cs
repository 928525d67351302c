/*
 * Remark editor dialog. Typed text goes into txtInput, and each common-remark button appends its
 * caption after a full-width comma. An append is skipped if the result would be longer than the
 * view model's MaxLength. The OK button only closes the window, without setting DialogResult.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using PosTouch.ViewModels.Products.KitchenPrint;
using PeltaLin.UIKit.Controls;

namespace PosTouch.Views.ChildViews.Ticket.KitchenPrint
{
    /// <summary>
    /// SetRemarkWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SetRemarkWindow : WindowEx
    {
        public SetRemarkWindow()
        {
            InitializeComponent();
            // Gives the input box keyboard focus, so typing goes there as soon as the window
            // opens.
            this.txtInput.Focus();
        }

        /// <summary>
        /// 常用备注按钮点击：将备注用“，”拼接到输入框现有内容后面
        /// </summary>
        private void btnCommonlyUsedRemark_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button btn && this.DataContext is SetRemarkViewModel vm)
            {
                //先缓存文本框里面的值，然后将点击的常用备注拼接到文本框现有的值里面
                string txtContent="";
                // The current box text is read, not the view model, so unsaved typing is kept when
                // a button is appended.
                var txt=txtInput.Text;
                var buttonContent=Convert.ToString(btn.Content);
                if (string.IsNullOrEmpty(txt))
                {
                    txtContent = buttonContent;
                }
                else
                {
                    // For example, text "A" plus button "B" gives "A，B"; an empty box takes the
                    // button text alone, with no leading comma.
                    txtContent = $"{txt}，{buttonContent}";
                }
                //最大长度
                if (vm.MaxLength>0 && txtContent.Length > vm.MaxLength) {
                    // A MaxLength of 0 or less means no limit. With 60, an append that would reach
                    // 61 characters is dropped, and the text stays as it was.
                    return;
                }
                // The following Select call with length 0 moves the caret to the end, so further
                // typing continues after the appended remark.
                txtInput.Text = txtContent;
                //将光标放置在文本最后面
                txtInput.Select(txtContent.Length, 0);
            }
        }

        /// <summary>
        /// 确定按钮
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult here.
            this.Close();
        }

    }
}
