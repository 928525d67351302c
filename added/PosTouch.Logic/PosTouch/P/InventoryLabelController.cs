using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch._Common.Printer.Template;

namespace PosTouch.P
{
    /// <summary>
    /// Prints a product's price tag with the price-tag template InventoryLabelTempletFileManager
    /// reads (the shop template AppointPriceTagUid names, or the local template file): every
    /// template item becomes a TSPL TEXT command at its place (millimetres, 8 dots each), its
    /// prefix, value and suffix joined, the value of a #{...} key filled as the product label
    /// fills it (ProductLabelPrinterTemp); the label goes to the tag printer through
    /// AppPrinter.AddTagItem. Held in no part; written from its callers.
    /// </summary>
    internal class InventoryLabelController
    {
        private const int DotsPerMillimetre = 8;

        /// <summary>
        /// The shop price-tag template to print with; 0 uses the configured or local one.
        /// </summary>
        public long AppointPriceTagUid { get; set; }

        /// <summary>
        /// Prints <paramref name="printNumber"/> tags of the product (times
        /// <paramref name="copies"/>); a <paramref name="price"/> above 0 is printed instead of the
        /// product's sell price, a <paramref name="remark"/> fills #{备注}.
        /// </summary>
        public void Print(Product product, short printNumber, int copies, decimal price, string remark)
        {
            if (product == null || printNumber <= 0)
                return;
            string label = BuildLabel(product, printNumber * Math.Max(copies, 1), price, remark);
            if (label == null)
                return;
            AppPrinter.getAppPrinter().AddTagItem(new List<string> { label }, null, string.Empty, null);
        }

        /// <summary>
        /// The TSPL commands of the product's tag, printed <paramref name="count"/> times; null
        /// when no template item is found.
        /// </summary>
        internal string BuildLabel(Product product, int count, decimal price, string remark)
        {
            var items = InventoryLabelTempletFileManager.GetTempletParams(GraphicsUnit.Millimeter, AppointPriceTagUid);
            if (items == null || items.Count == 0)
                return null;

            var model = new ProductLabelPrinterTempModel
            {
                StoreName = SecurityContext.Account?.Company,
                Barcode = product.fullBarcode ?? product.barcode,
                ProductName = product.name,
                SellPrice = price > 0 ? price : product.sellPrice,
                CustomerPrice = product.customerPrice,
                Unit = product.baseUnitName,
                Remark = remark,
                TimeOfPrint = DateTime.Now,
                P = product
            };
            var filler = new ProductLabelPrinterTemp(model, new ProductLabelPrintParams { PrintType = PrintTypeEnum.Inventory });

            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
            int width = 40, height = 30;
            var numbers = Regex.Matches(settingRepository.GetValue(SystemSettingKey.LablePagerSize, ""), @"\d+");
            if (numbers.Count >= 2)
            {
                width = Convert.ToInt32(numbers[0].Value);
                height = Convert.ToInt32(numbers[1].Value);
            }
            StringBuilder context = new StringBuilder();
            context.Append("SIZE " + width + " mm," + height + " mm\n");
            context.Append("GAP 2 mm,0 mm\n");
            context.Append("DIRECTION " + settingRepository.GetValue(SystemSettingKey.LablePrintDirection, "1") + "\n");
            context.Append("CODEPAGE 437\n");
            context.Append("CLS\n");
            foreach (var item in items)
            {
                string value = !string.IsNullOrEmpty(item.Key) && item.Key.Contains("#{")
                    ? filler.FillLine(item.Key)
                    : (item.Text ?? item.Content ?? string.Empty);
                string text = (item.Pref ?? string.Empty) + value + (item.Suf ?? string.Empty);
                if (string.IsNullOrEmpty(text))
                    continue;
                int x = (int)Math.Round(item.Location.X * DotsPerMillimetre);
                int y = (int)Math.Round(item.Location.Y * DotsPerMillimetre);
                // TSS24 is 24 dots high; a bigger template font prints the text enlarged.
                int scale = 1;
                if (item.Typeface != null)
                {
                    float heightInDots = item.Typeface.Unit == GraphicsUnit.Millimeter
                        ? item.Typeface.Size * DotsPerMillimetre
                        : item.Typeface.SizeInPoints / 72f * 203f;
                    scale = Math.Max(1, Math.Min(10, (int)Math.Round(heightInDots / 24f)));
                }
                context.Append("TEXT " + x + "," + y + ",\"TSS24.BF2\",0," + scale + "," + scale + ",\"" + text + "\"\n");
                if (item.IsDel)
                {
                    int lineWidth = (int)Math.Round(item.Area.Width * DotsPerMillimetre);
                    context.Append("BAR " + x + "," + (y + 12 * scale) + "," + Math.Max(lineWidth, 1) + ",2\n");
                }
            }
            context.Append("PRINT " + count + "\n");
            return context.ToString();
        }
    }
}
