/*
 * Page for entering a free-order reason. Each reason button appends its caption to InputBox. Enter
 * calls Confirm on the FreeOrderViewModel in the DataContext, and does nothing if the DataContext
 * is some other type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// SelectFreeOrderReasonPage.xaml 的交互逻辑
    /// </summary>
    public partial class SelectFreeOrderReasonPage : OrderOperateViewBase
    {
        public SelectFreeOrderReasonPage()
        {
            InitializeComponent();
        }

        protected override IEnumerable<ShortcutKeyInfo> ConfigureWindowShortcutKeys()
        {
            return (new List<ShortcutKeyInfo>()
            {
                new ShortcutKeyInfo(new KeyGesture(Key.Enter), () =>
                {
                    (this.DataContext as FreeOrderViewModel)?.Confirm();
                }),
            });
        }

        /// <summary>
        /// Builds the text so that each word ends with one space. For example, "A" plus "B" gives
        /// "A B ", "A " plus "B" gives "A B ", and empty text plus "B" gives "B ".
        /// </summary>
        private void InputFreeOrderReasonClick(object sender, RoutedEventArgs e)
        {
            var selectedText = (sender as Button);
            var viewModel = (DataContext as FreeOrderViewModel);
            // Nothing happens unless the sender is a Button and the DataContext is a
            // FreeOrderViewModel, even though the view model is never used afterwards.
            if (selectedText != null && viewModel != null)
            {
                var newString = InputBox.Text;
                if (!string.IsNullOrEmpty(newString) && newString[newString.Length - 1] != ' ')
                {
                    newString += " ";
                }
                newString = newString + selectedText.Content + " ";
                InputBox.Text = newString;
                // Puts the caret after the added text so that further typing continues at the end.
                InputBox.Select(newString.Length, 0);
            }
        }
    }
}
