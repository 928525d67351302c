using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch.P;
using ZXing;
using ZXing.Common;

namespace PosTouch._Common.Printer.Template
{
    /// <summary>
    /// The product label renderer (held in no part; 033/074 hold its model and params): fills a
    /// label text template with one product's fields. For the instruction label printers
    /// (PrintType PRINT, LABEL_LABEL_PITN, Inventory) the result is the TSPL command text the tag
    /// printers send as it is, laid out like the other label templates (HangOrderLabel4InstructionTemp):
    /// a header from the label paper settings, one TEXT line per template line, 25 dots apart,
    /// the remark wrapped to the label width (TagPrinter.MutilLineText), a #{条码图} line as a
    /// BARCODE command, and PRINT 1. For the driver label printers (PREVIEW, ONLY_SAVE_2_BMPFILE,
    /// RMLabel) it is the filled text, and the barcode image is put into the model's OutResult.
    /// The template is the shop's label template <see cref="AppointSaleTagUid"/> names (its text
    /// template) or else the local file DPT\&lt;FileName&gt;, written from the default when missing.
    /// </summary>
    internal class ProductLabelPrinterTemp : LabelBaseTemp
    {
        /// <summary>Token of the line printed as the product's barcode bars.</summary>
        internal const string BarcodeImageToken = "#{条码图}";

        private readonly ProductLabelPrinterTempModel model;
        private readonly ProductLabelPrintParams printParams;

        public ProductLabelPrinterTemp(ProductLabelPrinterTempModel model, ProductLabelPrintParams printParams)
        {
            this.model = model;
            this.printParams = printParams ?? new ProductLabelPrintParams();
            drivePrintTempateDirectoryName = SysHelperBase.APPCURRPATH + "DPT";
            drivePrintTempateFileName = Path.Combine(drivePrintTempateDirectoryName, this.printParams.FileName);
        }

        /// <summary>
        /// The shop label template to print with; 0 uses the local template file.
        /// </summary>
        public long AppointSaleTagUid { get; set; }

        /// <summary>
        /// The label for the model: TSPL commands for an instruction print type, else the filled
        /// text (with the barcode image in the model's OutResult).
        /// </summary>
        public string GetPrintContext()
        {
            return IsInstructionPrint(printParams.PrintType) ? GetCurrentContext() : GetDriveContext();
        }

        internal static bool IsInstructionPrint(PrintTypeEnum printType)
        {
            return printType == PrintTypeEnum.PRINT || printType == PrintTypeEnum.LABEL_LABEL_PITN || printType == PrintTypeEnum.Inventory
                || printType == PrintTypeEnum.Instruction;
        }

        protected override string getDefaultTemplate()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("  #{店名}\r\n");
            sb.Append("品名:#{商品名称}\r\n");
            sb.Append("价格:#{价格}\r\n");
            sb.Append(BarcodeImageToken + "\r\n");
            sb.Append("#{备注}");
            return sb.ToString();
        }

        internal override bool ClearTemplate()
        {
            currentTempate = string.Empty;
            return true;
        }

        private string ReadTemplate()
        {
            if (currentTempate == string.Empty)
            {
                if (AppointSaleTagUid > 0)
                {
                    var template = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false).GetLablePrintingTemplate(AppointSaleTagUid);
                    currentTempate = template?.template ?? string.Empty;
                }
                if (currentTempate == string.Empty)
                {
                    CheckAndCreateDrivePrintTemplate();
                    currentTempate = File.ReadAllText(drivePrintTempateFileName);
                }
            }
            return currentTempate;
        }

        private string[] TemplateLines()
        {
            return ReadTemplate().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The template line with the product's fields in place of their tokens.
        /// </summary>
        internal string FillLine(string line)
        {
            Product p = model.P;
            return line.Replace("#{店名}", model.StoreName ?? string.Empty)
                .Replace("#{商品名称}", model.ProductName ?? p?.name ?? string.Empty)
                .Replace("#{条码}", model.Barcode ?? string.Empty)
                .Replace("#{价格}", Money(model.SellPrice))
                .Replace("#{售价}", Money(model.SellPrice))
                .Replace("#{会员价}", Money(model.CustomerPrice))
                .Replace("#{数量}", model.Qty.HasValue ? model.Qty.Value.ToString("0.##") : string.Empty)
                .Replace("#{单位}", model.Unit ?? string.Empty)
                .Replace("#{颜色}", model.Color ?? string.Empty)
                .Replace("#{尺码}", model.Rule ?? string.Empty)
                .Replace("#{规格}", model.Rule ?? string.Empty)
                .Replace("#{品类}", model.Category ?? string.Empty)
                .Replace("#{品牌}", model.Brand ?? string.Empty)
                .Replace("#{产地}", model.Producer ?? string.Empty)
                .Replace("#{货号}", p?.attribute4 ?? string.Empty)
                .Replace("#{折扣}", model.Discount > 0 ? model.Discount.ToString("0.##") : string.Empty)
                .Replace("#{打印时间}", model.TimeOfPrint.ToString("yyyy-MM-dd HH:mm"));
        }

        private static string Money(decimal? value)
        {
            return value.HasValue ? value.Value.ToString("0.00") : string.Empty;
        }

        /// <summary>
        /// The TSPL commands of one label.
        /// </summary>
        internal override string GetCurrentContext()
        {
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

            int startX = 10;
            int startY = 10;
            foreach (string line in TemplateLines())
            {
                if (line.Contains("#{备注}"))
                {
                    // The remark goes where its token stands, wrapped to the label width.
                    context.Append(TagPrinter.MutilLineText(model.Remark, ref startY));
                }
                else if (line.Contains(BarcodeImageToken))
                {
                    if (!string.IsNullOrEmpty(model.Barcode))
                    {
                        context.Append("BARCODE " + startX + "," + startY + ",\"128\",48,1,0,2,2,\"" + model.Barcode + "\"\n");
                        startY += 75;
                    }
                }
                else
                {
                    context.Append("TEXT " + startX + "," + startY + ",\"TSS24.BF2\",0,1,1,\"" + FillLine(line) + "\"\n");
                    startY += 25;
                }
            }
            context.Append("PRINT 1\n");
            return context.ToString();
        }

        /// <summary>
        /// The filled text of one label for the driver printers; the barcode image (for the
        /// #{条码图} line) is put into the model's OutResult under its token.
        /// </summary>
        internal override string GetDriveContext()
        {
            var images = new Dictionary<string, Image>();
            var lines = new List<string>();
            foreach (string line in TemplateLines())
            {
                if (line.Contains("#{备注}"))
                {
                    if (!string.IsNullOrEmpty(model.Remark))
                        lines.Add(line.Replace("#{备注}", model.Remark));
                }
                else if (line.Contains(BarcodeImageToken))
                {
                    if (!string.IsNullOrEmpty(model.Barcode))
                    {
                        images[BarcodeImageToken] = CreateBarcodeImage(model.Barcode);
                        lines.Add(BarcodeImageToken);
                    }
                }
                else
                {
                    lines.Add(FillLine(line));
                }
            }
            model.OutResult = images;
            return string.Join("\r\n", lines);
        }

        private static Image CreateBarcodeImage(string barcode)
        {
            var writer = new BarcodeWriterPixelData
            {
                Format = BarcodeFormat.CODE_128,
                Options = new EncodingOptions { Width = 240, Height = 60, Margin = 0, PureBarcode = true }
            };
            var pixels = writer.Write(barcode);
            var bitmap = new Bitmap(pixels.Width, pixels.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, pixels.Width, pixels.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            try
            {
                System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, data.Scan0, pixels.Pixels.Length);
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
            return bitmap;
        }
    }
}
