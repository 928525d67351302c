/*
 * Write-off input window over the shared WriteOffViewModel.Current. Prefix buttons rewrite the
 * first two characters of the input box, Enter calls Confirmed, and settings open inside
 * ChildContentControl instead of a separate window. Typed or pasted text containing characters
 * outside printable ASCII is rejected.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.WebOrderModule.WriteOff.ViewModels;

namespace PeltaLin.WebOrderModule.WriteOff.Views
{
    /// <summary>
    /// WriteOffWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WriteOffWindow : WindowEx
    {
        public WriteOffWindow()
        {
            InitializeComponent();
            // The view model is a shared instance that outlives any one window, so its Barcode is
            // cleared on each open. The model also receives this window.
            ViewModels.WriteOffViewModel.Current.Barcode = string.Empty;
            ViewModels.WriteOffViewModel.Current.WriteOffWindow = this;
            DataContext = ViewModels.WriteOffViewModel.Current;
            txtInput.Focus();
        }
        /// <summary>
        /// 这种方式的好处是所有按钮共用一个事件处理
        /// 可以自动一一拿到按钮的值
        /// 从而大大减少代码量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PreviewMouseUp(object sender, MouseButtonEventArgs e)

        {
            var btn = sender as Button;
            if (btn != null && btn.Content != null)
            {
                // The button's content text becomes the prefix, so any button wired to this
                // handler acts as a prefix key.
                SetInputPrefix(Convert.ToString(btn.Content));
                txtInput.Focus();
                if (txtInput.Text.Length > 0)
                {
                    // Replacing Text resets the caret, so it is moved back to the end for further
                    // typing.
                    txtInput.SelectionStart = txtInput.Text.Length;
                }
            }
        }

        /// <summary>
        /// 强制加上前缀 或 强制去掉前缀 或 强制替换前缀
        /// 强制去掉前缀时则要求第一二位与前缀一样才能去掉
        /// 而如果本身只有一位，则第一位不变，并且往前插入
        /// </summary>
        /// <param name="prefix"></param>
        private void SetInputPrefix(string prefix)
        {
            var txt = txtInput.Text;
            // 没有输入
            if (string.IsNullOrEmpty(txt))
            {
                txt = prefix;
            }
            // 只有一位
            else if (txt.Length == 1)
            {
                // With one character there is nothing to compare, so the prefix is simply
                // prepended: with prefix "XY", "5" becomes "XY5".
                txt = prefix + txt;
            }
            else if (txt.Length > 1)
            {
                // The first two characters decide the action. With prefix "XY": "12345" becomes
                // "XY12345", "XY123" becomes "123", and "AB123" becomes "XY123".
                string pre = txt.Substring(0, 2);
                int num = 0;
                // 如果头两位是数字(可能是使用扫码枪扫入的条码或手输的条码)，则加上前缀
                if (int.TryParse(pre, out num))
                {
                    txt = prefix + txt;
                }
                // 如果头两位就是前缀,则去掉第一位与第二位
                else if (pre == prefix)
                {
                    txt = txt.Substring(2, txt.Length - 2);
                }
                // 头两位是其他前缀，则替换
                else
                {
                    txt = prefix + txt.Substring(2, txt.Length - 2);
                }
            }
            txtInput.Text = txt;
        }

        private void txtInput_PressEnter(object sender, EventArgs e)
        {
            WriteOffViewModel.Current.Confirmed();
        }

        private void BtnShowSetting(object sender, RoutedEventArgs e)
        {
            SettingView view = new SettingView();

            // A new SettingView is created on every click, and closing only collapses the panel.
            view.CloseCallback = () =>
            {
                ChildContentControl.Visibility = Visibility.Collapsed;
                view = null;
            };
            ChildContentControl.Content = view;
            ChildContentControl.Visibility = Visibility.Visible;
        }


        // 禁止输入框粘贴非Ascii字符
        private void txtInput_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste)
            {
                // Any disallowed character in the clipboard blocks the whole paste. Otherwise the
                // normal paste goes ahead.
                string stringText = Clipboard.GetText();
                if (!IsAsciiChar(stringText))
                {
                    e.Handled = true;
                }
            }
        }

        private void txtInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsAsciiChar(e.Text))
            {
                e.Handled = true;
            }
        }


        /// <summary>
        /// 是否是Ascii码
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool IsAsciiChar(string text)
        {
            // Allows codes 32 through 126, so tabs, line breaks and non-ASCII letters are
            // rejected. An empty string passes.
            return text.All(c => ((c >= 32) && (c <= 126)));
        }
    }
}
