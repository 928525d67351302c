/*
 * Shows a modal confirm dialog whose title, message, button captions and version text are
 * dependency properties, bound through a DataContext that is the window itself. The static
 * ShowDialog fills these, stores the product code, sets the owner handle and returns the dialog
 * result. btnOK_Click, also reached by Enter or Space, sets DialogResult to true before closing,
 * while btnCancel_Click, also reached by Escape, closes without setting it.
 * TextBlock_PreviewMouseDown closes the dialog, looks the product up by the stored code behind a
 * loading window, and then reports the outcome in a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PeltaLin;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.MessageBoxViews
{
    /// <summary>
    /// 确认窗口
    /// </summary>
    public partial class MessageBoxForWindow : WindowEx
    {
        /// <summary>
        /// 商品编号
        /// </summary>
        private string _code;
        public MessageBoxForWindow()
        {
            this.InitializeComponent();
            // Bindings in the window's markup resolve against its own dependency properties.
            this.DataContext = this;
            this.PreviewKeyDown += MessageBoxForWindow_PreviewKeyDown;
        }

        void MessageBoxForWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                this.btnOK_Click(null, null);
                e.Handled = true;
            }
            else if (e.Key == Key.Escape)
            {
                this.btnCancel_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 打开窗口
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="title">标题</param>
        /// <param name="sureText">确认文本</param>
        /// <param name="cannelText">取消文本</param>
        /// <param name="code">商品编号</param>
        public static bool? ShowDialog(string text, string title, string sureText, string cannelText,string code, IntPtr intPtr)
        {
            MessageBoxForWindow mb = new MessageBoxForWindow();
            mb.Caption = title;
            mb.Message = text;
            mb.SureText = sureText;
            mb.CannelText = cannelText;
            // Throws if SecurityContext.Account is null, so an account must be set before the
            // dialog opens.
            mb.Version = SecurityContext.Account.Version;
            mb._code = code;
            mb.SetOwner(intPtr);
            return mb.ShowDialogEx();
        }

        /// <summary>
        /// Each of these properties defaults to an empty string, so an unset caption or button text
        /// shows blank rather than null.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(MessageBoxForWindow), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 标题
        /// </summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public static readonly DependencyProperty VersionProperty = DependencyProperty.Register("Version", typeof(string), typeof(MessageBoxForWindow), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return (string)GetValue(VersionProperty); }
            set { SetValue(VersionProperty, value); }
        }

        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(MessageBoxForWindow), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 信息
        /// </summary>
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public static readonly DependencyProperty SureTextProperty = DependencyProperty.Register("SureText", typeof(string), typeof(MessageBoxForWindow), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 确认标题
        /// </summary>
        public string SureText
        {
            get { return (string)GetValue(SureTextProperty); }
            set { SetValue(SureTextProperty, value); }
        }

        public static readonly DependencyProperty CannelTextProperty = DependencyProperty.Register("CannelText", typeof(string), typeof(MessageBoxForWindow), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 取消
        /// </summary>
        public string CannelText
        {
            get { return (string)GetValue(CannelTextProperty); }
            set { SetValue(CannelTextProperty, value); }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void TextBlock_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The dialog is closed first, so the lookup and its messages appear after it is gone.
            this.Close();
            var msg = "";
            var messageService = ObjectsContainer.GetObject<IMessageController>();
            messageService.SetOwner(this);
            // The query runs inside the loading window and its return value becomes result. Only
            // an exact true counts as found; anything else shows the not-found message. _code is
            // the value that was passed to ShowDialog.
            var result = messageService.LoadingWindow("正在查询商品信息，请稍后...".Localize(), () =>
            {
                var productService = ObjectsContainer.GetObject<PeltaLin.Domain.Services.IProductServices>();
                return productService.QueryByBarcodeOrExtCodes(_code, out msg);
            });
            if (result == true)
            {
                PosTouch.AppMessageBox.Show("刷新成功，请重新扫码!".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
            }
            else
            {
                PosTouch.AppMessageBox.Show("刷新失败，该商品不存在!".Localize(), System.Windows.Forms.FormStartPosition.CenterScreen);
            }
        }
    }
}
