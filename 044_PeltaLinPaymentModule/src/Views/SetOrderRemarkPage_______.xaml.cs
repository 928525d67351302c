/*
 * Code-behind for the order remark page. Return calls Confirm on the RemarkEditViewModel, and each
 * common-remark button appends its content to the input with space separators, then puts the caret
 * at the end. Pressing Tab writes the focused element's type name to the console.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SetOrderRemarkPage_设置订单备注.xaml 的交互逻辑
    /// </summary>
    public partial class SetOrderRemarkPage : OrderOperateViewBase
    {

        public SetOrderRemarkPage()
        {
            InitializeComponent();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // The base handler runs first; this line only logs and does not mark the key as
            // handled.
            if (e.Key == Key.Tab)
            {
                System.Console.WriteLine(Keyboard.FocusedElement?.GetType().FullName);
            }
        }

        protected override IEnumerable<UIKit.ShortcutKey.ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            // If DataContext is not a RemarkEditViewModel, the Return shortcut does nothing.
            return new List<UIKit.ShortcutKey.ShortcutKeyInfo>
            {
                new UIKit.ShortcutKey.ShortcutKeyInfo(new KeyGesture(Key.Return), () =>
                {
                    (DataContext as RemarkEditViewModel)?.Confirm();
                })
            };
        }

        private void btnCommonlyUsedRemark_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var viewModel = DataContext as RemarkEditViewModel;
            // Nothing happens unless the sender is a Button and DataContext is a
            // RemarkEditViewModel.
            if (button != null && viewModel != null)
            {
                var text = txtInput.Text;
                // For example, input "less ice" with button "no onion" becomes "less ice no onion
                // "; empty input becomes "no onion "; text already ending in a space gets no extra
                // one.
                if (!string.IsNullOrEmpty(text) && text[text.Length - 1] != ' ')
                {
                    text += " ";
                }
                text += button.Content + " ";
                txtInput.Text = text;
                // A zero-length selection at the text length leaves the caret after the trailing
                // space, ready for more typing.
                txtInput.Select(text.Length, 0);
            }
        }
    }
}
