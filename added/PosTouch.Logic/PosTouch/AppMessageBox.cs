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

        /// <summary>
        /// Shows a notice in the notice display (the Domain's INoticeMessageController): the
        /// source key, text, title, icon (the till's NoticeIconType, whose values are the Domain's) and message type of the notice, and whether its text is
        /// read aloud. The notice display holds notices without blocking, so a notice asked for
        /// as modal shows the same way.
        /// </summary>
        public static void ShowNotice(string messageSource, string message, string title, NoticeIconType iconType,
            PeltaLin.Domain.Objects.MessageNoticeType noticeType, PeltaLin.Domain.Objects.MessageNoticeSubType? noticeSubType, bool playMessage, bool isModal)
        {
            var controller = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Services.INoticeMessageController>(false);
            if (controller == null)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Info(string.Format("通知未显示（无通知控制器）: {0}, {1}", title, message));
                return;
            }
            controller.ShowNotice(new PeltaLin.Domain.Objects.NoticeMessageContent
            {
                MessageSource = messageSource,
                Message = message,
                Title = title,
                NoticeIconType = (PeltaLin.Domain.Objects.NoticeIconType)(int)iconType,
                MessageNoticeType = noticeType,
                MessageNoticeSubType = noticeSubType,
                PlayMessage = playMessage
            });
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

        /// <summary>Asks OK/cancel under the default title (okText / cancelText name the two answers).</summary>
        public static DialogResult Show(string message, string okText, string cancelText)
        {
            return Show(message, DefaultTitle, okText, cancelText);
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

        /// <summary>The same question over the owner form (none: over the active window).</summary>
        public static DialogResult Show(string message, string title, string okText, string cancelText, Form owner)
        {
            if (owner == null)
            {
                return Show(message, title, okText, cancelText);
            }
            var caption = string.IsNullOrEmpty(okText) ? title : string.Format("{0} ({1} / {2})", title, okText, cancelText);
            return MessageBox.Show(owner, message, caption, MessageBoxButtons.OKCancel) == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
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
