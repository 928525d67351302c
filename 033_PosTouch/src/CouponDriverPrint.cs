/*
 * Prints a coupon through the Windows print system. The constructor captures the text, code,
 * optional expiry date, font and alliance coupon. Print configures a PrintDocument and starts the
 * job. The PrintPage handler asks PContent to split the coupon into typed entries and draws them
 * top to bottom. Print failures are logged, not thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Barcode;
using PeltaLin.Infrastructure.CodeEncoders;
using PeltaLin.Infrastructure.Data.Log;


namespace PosTouch
{
    class CouponDriverPrint
    {
        /// <summary>
        /// Font used for type-1 text lines; both constructors fall back to 16-pixel 宋体 when none is
        /// given.
        /// </summary>
        private Font _font;
        private string _content = string.Empty;
        private string _code = string.Empty;
        private DateTime? _expireDate = null;

        /// <summary>
        /// Optional; passed through unchanged to PContent.GetCouponPContents when the page is laid
        /// out.
        /// </summary>
        private AlliancePromotionCoupon _alliancePromotionCoupon;
        public CouponDriverPrint()
        {
            _font = new Font("宋体", 16, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        public CouponDriverPrint(string content, string code, DateTime? expireDate, Font font = null, AlliancePromotionCoupon alliancePromotionCoupon = null)
        {
            _font = font ?? new Font("宋体", 16, FontStyle.Regular, GraphicsUnit.Pixel);
            _code = code;
            _content = content;
            _expireDate = expireDate;
            _alliancePromotionCoupon = alliancePromotionCoupon;
        }

        /// <summary>
        /// An empty printerName keeps the system default printer. Any exception, including one for
        /// a missing printer, is logged and swallowed, so callers get no failure signal.
        /// </summary>
        public void Print(short copies = 1, string printerName = "")
        {

            try
            {
                using (PrintDocument pd = new PrintDocument())
                {
                    // StandardPrintController prints without the progress dialog that
                    // PrintDocument shows by default.
                    pd.PrintController = new StandardPrintController();
                    // Margins are in hundredths of an inch, so each side is about 0.03 inch.
                    pd.DefaultPageSettings.Margins = new Margins(3, 3, 3, 3);
                    if (!string.IsNullOrEmpty(printerName))
                    {
                        pd.PrinterSettings.PrinterName = printerName;
                    }
                    pd.PrinterSettings.Copies = copies;
                    pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
                    pd.Print();
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("优惠券驱动打印：" + e.ToString());
            }
        }

        /// <summary>
        /// Runs once per page. HasMorePages is never set, so everything is drawn on a single page
        /// and anything past the bottom is not carried over. A vertical cursor starts at 12 under
        /// the bold title and advances by each entry's height.
        /// </summary>
        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics graphics = e.Graphics;

            IList<PContent> pContents = PContent.GetCouponPContents(_content, _code, _expireDate, _alliancePromotionCoupon);
            using (Brush brush = new SolidBrush(Color.Black))
            {
                graphics.DrawString("★ 优惠券", new Font("宋体", 16, FontStyle.Bold, GraphicsUnit.Pixel), brush, new PointF(0, 0));
                float height = 12;
                foreach (PContent pcontent in pContents)
                {
                    // Type 1 is text and advances by its measured height. Type 2 is a 180x50
                    // barcode and advances 50. Type 3 is a 300x300 QR code and advances 300. Any
                    // other type is skipped without moving the cursor.
                    if (pcontent.type == 1)
                    {
                        graphics.DrawString(pcontent.content, _font, brush, new PointF(0, height));
                        height += graphics.MeasureString(pcontent.content, _font).Height;
                    }
                    else if (pcontent.type == 2)
                    {
                        graphics.DrawImage(BarCodeProvider.Intance.CreateBarCodeImage(pcontent.content, 180, 50), new PointF(0, height));//打印条码
                        height += 50;
                    }
                    else if (pcontent.type == 3)
                    {
                        graphics.DrawImage(QRCodeEncoder.Current.CreateImage(pcontent.content, 300, 300, true), new PointF(0, height));//打印二维码
                        height += 300;
                    }
                }
            }
        }
    }
}
