/*
 * Dialog page that requires a reason before a request order is voided. The caller reads Remark
 * once the dialog ends with DialogResult true; cancel closes without setting it.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PeltaLin.Core;

namespace PeltaLin.BeverageDepositModule.Views
{
    /// <summary>
    /// VoidRequestOrderRemarkPage.xaml 的交互逻辑
    /// </summary>
    public partial class VoidRequestOrderRemarkPage : WindowPage
    {
        public VoidRequestOrderRemarkPage(string requestOrderNo)
        {
            InitializeComponent();

            DataContext = new VoidRequestOrderRemarkViewModel(requestOrderNo);
        }

        public string Remark
        {
            get
            {
                // Reads the text box directly, trimmed, with an empty string in place of null; the
                // view model's Remark is not consulted.
                return txtRemark.Text != null ? txtRemark.Text.Trim() : string.Empty;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Whitespace-only input counts as empty, so the dialog stays open until a real reason
            // is typed.
            if (string.IsNullOrWhiteSpace(txtRemark.Text))
            {
                PeltaLin.UIKit.Controls.MessageBox.OKShow(Window.GetWindow(this), "请填写作废原因！".Localize(), "提示".Localize(), "知道了".Localize(), "Theme.MessageBoxWindowPage.OkStyle2");
                return;
            }
            CurrentWindow.DialogResult = true;
            CloseWindow();
        }
    }
}
