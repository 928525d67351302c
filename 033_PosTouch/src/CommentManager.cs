/*
 * Builds a review link from the current account, then adds the barcode, receipt number and guider
 * UID as query parameters, in that fixed order.
 */
using System.Linq;
using System.Text;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;


namespace PosTouch
{
    class CommentManager
    {
        /// <summary>
        /// 点评跳转地址
        /// </summary>
        public static string GetUrl(string sn, string barcode, long guiderUId)
        {
            StringBuilder sbUrl = new StringBuilder();
            sbUrl.Append("https://reviews.example/l?a=");
            sbUrl.Append(SecurityContext.Account.Account);

            //较好用点评产品二维码
            if (!string.IsNullOrEmpty(barcode))
            {
                sbUrl.Append("&b=");
                sbUrl.Append(barcode);
            }

            //优先使用小票号
            if (!string.IsNullOrEmpty(sn))
            {
                sbUrl.Append("&sn=");
                sbUrl.Append(sn);
            }

            //若已上趣网则使用服务员UID挂点评记录
            if (guiderUId > 0)
            {
                sbUrl.Append("&g=");
                sbUrl.Append(guiderUId);
            }

            // For barcode "123", an empty sn and guiderUId 7, the link ends with the account
            // followed by &b=123&g=7.
            return sbUrl.ToString();
        }
    }
}
