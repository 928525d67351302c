/*
 * Turns discount-code print rows into printable label models and draws a preview picture of one
 * label. BuildPrintModels keeps only rows with copies to print. For each kept row, CreateModel
 * copies the row's prices and names into a DiscountPricePrinterTempModel, along with the QR
 * payload from DiscountCodeQrPayloadBuilder. BuildPreviewImage works on its own: it sizes a GDI+
 * bitmap from the template's spec text, draws the texts and the payload's QR code, and hands back
 * a frozen WPF image. Both paths read the store name from SecurityContext.Account, and no state is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch._Common.Printer.PrintDataReader.Label;
using ZXing;
using ZXing.Common;

namespace PeltaLin.LabelPriceTagModule.ViewModels.DiscountCode
{
    /// <summary>
    /// Builds the discount-code labels (held in no part; written from the print and preview
    /// pages' calls): the print models the GDI label reader lays out with the discount-code
    /// template (DiscountPricePrinterTempModel, its special price QR code the item's signed
    /// payload), and a preview picture of one label.
    /// </summary>
    internal static class DiscountCodePrePackagePrintBuilder
    {
        /// <summary>
        /// Preview scale, so a 40 by 30 millimetre label becomes a 320 by 240 pixel bitmap.
        /// </summary>
        private const int DotsPerMillimetre = 8;

        /// <summary>One print model per selected row that has copies to print.</summary>
        internal static List<object> BuildPrintModels(IEnumerable<DiscountCodePrintItemViewModel> items)
        {
            var models = new List<object>();
            // A null sequence gives an empty list rather than throwing.
            foreach (var item in items ?? Enumerable.Empty<DiscountCodePrintItemViewModel>())
            {
                // Null rows and rows with zero or negative copies add nothing, so the result can
                // be empty even when rows are selected.
                if (item == null || item.PrintNumber <= 0)
                    continue;
                models.Add(CreateModel(item, DiscountCodeQrPayloadBuilder.Build(item)));
            }
            return models;
        }

        private static DiscountPricePrinterTempModel CreateModel(DiscountCodePrintItemViewModel item, string qrPayload)
        {
            // Discount is the special price as tenths of the original price, rounded to two
            // places: 8 against 10 gives 8.00. A zero or negative original price gives 0 instead
            // of dividing by zero. StoreName can be null when no account is signed in.
            return new DiscountPricePrinterTempModel
            {
                printQuantity = item.PrintNumber,
                StoreName = SecurityContext.Account?.Company,
                ProductName = item.ProductName,
                Barcode = item.Barcode,
                SpecialPriceQrCode = qrPayload,
                P = item.Product,
                Qty = item.ProductQuantity,
                DiscountPrice = item.SpecialPrice,
                Discount = item.OriginPrice > 0 ? Math.Round(item.SpecialPrice / item.OriginPrice * 10m, 2) : 0m,
                SpecialSubtotal = item.SpecialSubtotal,
                TotalAmount = item.SpecialSubtotal
            };
        }

        /// <summary>
        /// A picture of one label on the template's paper size: store and product name, the
        /// original and special prices, and the special price QR code.
        /// </summary>
        internal static ImageSource BuildPreviewImage(DiscountCodePrintItemViewModel item, long templateUid, string qrPayload)
        {
            // A null row gives no picture at all.
            if (item == null)
                return null;
            var template = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false).GetLablePrintingTemplate(templateUid);
            // The 40 by 30 default is used when the template is missing or its spec text holds
            // fewer than two numbers. Otherwise the first two digit runs are width and height, so
            // "50x30" gives 50 and 30.
            int width = 40, height = 30;
            var numbers = Regex.Matches(template?.specTypeValue ?? string.Empty, @"\d+");
            if (numbers.Count >= 2)
            {
                width = Convert.ToInt32(numbers[0].Value);
                height = Convert.ToInt32(numbers[1].Value);
            }
            using (var bitmap = new Bitmap(width * DotsPerMillimetre, height * DotsPerMillimetre))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font("SimSun", 9f, GraphicsUnit.Pixel))
            using (var bigFont = new Font("SimSun", 16f, System.Drawing.FontStyle.Bold, GraphicsUnit.Pixel))
            {
                graphics.Clear(System.Drawing.Color.White);
                // The lines sit 14 pixels apart: store at 4, product at 18, original price at 32,
                // and the bold special price at 46.
                float y = 4;
                graphics.DrawString(SecurityContext.Account?.Company ?? string.Empty, font, System.Drawing.Brushes.Black, 4, y);
                y += 14;
                graphics.DrawString(item.ProductName ?? string.Empty, font, System.Drawing.Brushes.Black, 4, y);
                y += 14;
                graphics.DrawString(item.OriginPriceText, font, System.Drawing.Brushes.Gray, 4, y);
                graphics.DrawString(item.SpecialPriceText, bigFont, System.Drawing.Brushes.Black, 4, y + 14);
                // An empty payload leaves the label without a QR code.
                if (!string.IsNullOrEmpty(qrPayload))
                {
                    // The code is square and fits both half the width and the height less a
                    // margin: at 320 by 240 it is 160 pixels, drawn at x 156, y 4.
                    int size = Math.Min(bitmap.Width / 2, bitmap.Height - 8);
                    var writer = new BarcodeWriterPixelData
                    {
                        Format = BarcodeFormat.QR_CODE,
                        Options = new EncodingOptions { Width = size, Height = size, Margin = 0 }
                    };
                    var pixels = writer.Write(qrPayload);
                    using (var qr = new Bitmap(pixels.Width, pixels.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb))
                    {
                        var data = qr.LockBits(new Rectangle(0, 0, pixels.Width, pixels.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                        // The writer's pixel buffer is copied straight into the locked bitmap
                        // memory, and the bitmap is unlocked before it is drawn.
                        System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, data.Scan0, pixels.Pixels.Length);
                        qr.UnlockBits(data);
                        graphics.DrawImage(qr, bitmap.Width - size - 4, 4);
                    }
                }
                // GetHbitmap makes a GDI handle that the finally block frees, even when building
                // the WPF source throws. Freezing makes the source read-only and usable from other
                // threads.
                IntPtr hBitmap = bitmap.GetHbitmap();
                try
                {
                    var source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    source.Freeze();
                    return source;
                }
                finally
                {
                    DeleteObject(hBitmap);
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
