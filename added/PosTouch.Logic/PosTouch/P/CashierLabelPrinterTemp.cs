using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PosTouch._Common.Printer.Template;

namespace PosTouch.P
{
    /// <summary>
    /// The cashier label renderer (held in no part): fills the label template with one sold line's
    /// fields (CashierLabelPrinterTempModel), as the product label renderer does for products. For
    /// an instruction label printer (print types PRINT, LABEL_LABEL_PITN, Inventory, Instruction,
    /// Temporary) the result is the label's TSPL commands, one TEXT line per template line; for a
    /// driver printer it is the filled text. The template is the shop's cashier label template
    /// (BarcodePrintTemplate) or else the local file DPT\&lt;FileName&gt;, written from the default when
    /// missing.
    /// </summary>
    internal class CashierLabelPrinterTemp : LabelBaseTemp
    {
        private readonly CashierLabelPrinterTempModel model;
        private readonly CashierPrintParams printParams;

        public CashierLabelPrinterTemp(CashierLabelPrinterTempModel model, CashierPrintParams printParams)
        {
            this.model = model;
            this.printParams = printParams ?? new CashierPrintParams();
            drivePrintTempateDirectoryName = SysHelperBase.APPCURRPATH + "DPT";
            drivePrintTempateFileName = Path.Combine(drivePrintTempateDirectoryName, this.printParams.FileName);
        }

        /// <summary>The label for the model: TSPL commands for an instruction print type, else the filled text.</summary>
        public string GetPrintContext()
        {
            return IsInstructionPrint(printParams.PrintType) ? GetCurrentContext() : GetDriveContext();
        }

        internal static bool IsInstructionPrint(PrintTypeEnum printType)
        {
            return printType == PrintTypeEnum.Temporary || ProductLabelPrinterTemp.IsInstructionPrint(printType);
        }

        /// <summary>The default cashier label, as the label reader's default.</summary>
        protected override string getDefaultTemplate()
        {
            return DefaultTemplate;
        }

        internal const string DefaultTemplate = "  #{店名}\r\n单号:#{牌号}  #{单号}\r\n品名:#{商品名称}\r\n价格:#{价格}\r\n销售时间:#{销售时间}\r\n点送方式:#{点送方式}\r\n备注:#{备注}\r\n  #{页码}";

        internal override bool ClearTemplate()
        {
            currentTempate = string.Empty;
            return true;
        }

        private string ReadTemplate()
        {
            if (currentTempate == string.Empty)
            {
                var settings = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                long templateUid;
                if (long.TryParse(settings?.GetValue(SystemSettingKey.BarcodePrintTemplate, "0") ?? "", out templateUid) && templateUid > 0)
                {
                    currentTempate = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>(false)?.GetLablePrintingTemplate(templateUid)?.template ?? string.Empty;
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
            return ReadTemplate().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The template line with the label's fields in place of their tokens.</summary>
        internal string FillLine(string line)
        {
            return FillLine(line, model);
        }

        internal static string FillLine(string line, CashierLabelPrinterTempModel model)
        {
            return line.Replace("#{店名}", SecurityContext.Account?.Company ?? string.Empty)
                .Replace("#{牌号}", model.LineUp ?? string.Empty)
                .Replace("#{单号}", model.SN ?? string.Empty)
                .Replace("#{网店单号}", model.WebOrderNo ?? string.Empty)
                .Replace("#{商品名称}", model.ProductName ?? string.Empty)
                .Replace("#{商品描述}", model.ProductDescription ?? string.Empty)
                .Replace("#{口味}", model.ProductFlavor ?? string.Empty)
                .Replace("#{价格}", Money(model.SellPrice))
                .Replace("#{售价}", Money(model.SellPrice))
                .Replace("#{实价}", Money(model.RealPrice))
                .Replace("#{会员价}", Money(model.CustomerPrice))
                .Replace("#{小计}", Money(model.Subtotal))
                .Replace("#{金额}", Money(model.TotalAmount))
                .Replace("#{数量}", model.Quantity.ToString("0.##"))
                .Replace("#{单位}", model.Unit ?? string.Empty)
                .Replace("#{条码}", model.Barcode ?? string.Empty)
                .Replace("#{品类}", model.Category ?? string.Empty)
                .Replace("#{导购员}", model.GuiderName ?? string.Empty)
                .Replace("#{会员姓名}", model.CustomerName ?? string.Empty)
                .Replace("#{支付方式}", model.PayMethod ?? string.Empty)
                .Replace("#{点送方式}", model.Deliver ?? string.Empty)
                .Replace("#{销售时间}", model.TimeOfSale.ToString("yyyy-MM-dd HH:mm"))
                .Replace("#{当前日期}", model.CurrentDate ?? string.Empty)
                .Replace("#{新保质期}", model.ExpirationDate ?? string.Empty)
                .Replace("#{自定义2}", model.Attribute2 ?? string.Empty)
                .Replace("#{自定义3}", model.Attribute3 ?? string.Empty)
                .Replace("#{备注}", model.ProductRemark ?? string.Empty)
                .Replace("#{页码}", model.Index + "/" + model.Total);
        }

        private static string Money(decimal value)
        {
            return value.ToString("0.00");
        }

        /// <summary>The TSPL commands of one label, on the label paper of the settings.</summary>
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
            var context = new StringBuilder();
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
                    context.Append(TagPrinter.MutilLineText(model.ProductRemark ?? string.Empty, ref startY));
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

        /// <summary>The filled text of one label for the driver printers (no images).</summary>
        internal override string GetDriveContext()
        {
            var lines = new List<string>();
            foreach (string line in TemplateLines())
            {
                lines.Add(FillLine(line));
            }
            model.OutResult = new Dictionary<string, Image>();
            return string.Join("\r\n", lines);
        }
    }
}
