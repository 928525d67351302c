using System.Windows.Forms;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// The till's message box: a prompt with an OK button, or OK and cancel when button texts are
    /// given; OK answers DialogResult.OK. An owner form, when given, owns the box.
    /// </summary>
    public static class AppMessageBox
    {
        private static string DefaultTitle
        {
            get { return "提示".Localize(); }
        }

        public static DialogResult Show(string message)
        {
            return Show(message, DefaultTitle);
        }

        public static DialogResult Show(string message, FormStartPosition startPosition)
        {
            return Show(message, DefaultTitle);
        }

        public static DialogResult Show(string message, FormStartPosition startPosition, Form owner)
        {
            return owner == null ? Show(message, DefaultTitle) : MessageBox.Show(owner, message, DefaultTitle, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title)
        {
            return MessageBox.Show(message, title, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, title, buttons);
        }

        /// <summary>
        /// Asks OK/cancel; the title shows "okText / cancelText" so the cashier sees what each
        /// answer does. Closing the box answers Cancel.
        /// </summary>
        public static DialogResult Show(string message, string title, string okText, string cancelText)
        {
            var caption = string.IsNullOrEmpty(okText) ? title : string.Format("{0} ({1} / {2})", title, okText, cancelText);
            return MessageBox.Show(message, caption, MessageBoxButtons.OKCancel) == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
        }

        /// <summary>
        /// Asks whether the member exchanges the product with points: OK uses the points, Cancel
        /// sells it as usual.
        /// </summary>
        public static DialogResult ShowUsePointCard(decimal point, string productName)
        {
            var message = string.Format("会员当前积分{0:0.##}，商品[{1}]可使用积分兑换，是否使用积分兑换？".Localize(), point, productName);
            return Show(message, DefaultTitle, "积分兑换".Localize(), "正常销售".Localize());
        }
    }
}
