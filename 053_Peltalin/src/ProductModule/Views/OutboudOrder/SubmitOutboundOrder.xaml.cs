/*
 * Modal remark editor: the caller passes the existing remark and the text box is pre-filled with
 * it. Enter or the confirm button copies the text into the public Remark field and sets
 * DialogResult to true, while Escape or the close button closes with Remark left at its initial
 * value. The caller reads Remark after ShowDialog returns true.
 */
namespace PeltaLin.ProductModule.Views.OutboudOrder
{
    using System.Windows;
    using System.Windows.Input;

    public partial class SubmitOutboundOrder
    {
        // 输出参数 - 用于传递给外部调用者
        public string Remark; // 用于输出给外部调用者

        public SubmitOutboundOrder(string remark = "")
        {
            this.InitializeComponent();

            // 初始化输入参数
            this.Remark = remark ?? "";
            this.txtRemark.Text = this.Remark;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is deferred at Input priority after Loaded so the text box takes keyboard
            // focus and the caret lands at the end of the pre-filled text.
            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                txtRemark.Focus();
                Keyboard.Focus(txtRemark);
                txtRemark.CaretIndex = txtRemark.Text.Length;
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            ConfirmRemark();
        }

        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter is handled at window preview level, so it confirms the dialog and the text
                // box never receives it.
                e.Handled = true;
                ConfirmRemark();
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                this.Close();
            }
        }

        private void ConfirmRemark()
        {
            // 输出备注给外部调用者
            this.Remark = this.txtRemark.Text;

            // 关闭窗口
            this.DialogResult = true;
            this.Close();
        }
    }
}
