/*
 * Builds label print data. The template text comes from the label printing template chosen by the
 * PosLabelSetIndex setting; if that is missing or empty, it comes from a .dpt file named at
 * construction, and the file is created from a built-in default when it does not exist. The page
 * size comes from the stored template's spec type, then from a system setting, then from the first
 * spec type, and is parsed as width*height. The constructor caches the repositories and the
 * selected template, and GetPageSize uses that cached template, while OnGetTemplate reloads the
 * setting and the template on every call.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.Print;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;

namespace PosTouch.Printer.PrintDataReader.Label
{
    /// <summary>
    /// 标签打印数据读取器
    /// </summary>
    public class TagLabelPrintDataReader : TagLabelDataReader
    {
        string _printTempateFileName;
        ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        ILabelPrintingTemplateRepository labelPrinterTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
        string saleTagUid;
        LabelPrintingTemplate labelPrintTemplateModel;

        /// <summary>
        /// 构造函数, 传入模板文件名
        /// </summary>
        /// <param name="fileName"></param>
        public TagLabelPrintDataReader(string fileName)
        {
            _printTempateFileName = fileName;
            // An empty setting falls back to "0"; Convert.ToInt64 throws FormatException for
            // non-numeric text.
            saleTagUid = settingRepository.GetValue(SystemSettingKey.PosLabelSetIndex, "");
            saleTagUid = string.IsNullOrEmpty(saleTagUid) ? "0" : saleTagUid;
            labelPrintTemplateModel = labelPrinterTemplateRepository.GetLablePrintingTemplate(Convert.ToInt64(saleTagUid));
        }

        private string DefaultTemplate()
        {
            StringBuilder templateString = new StringBuilder();
            templateString.Append("  #{店名}\r\n");
            templateString.Append("单号:#{牌号}  #{单号}\r\n");
            templateString.Append("品名:#{商品名称}\r\n");
            templateString.Append("价格:#{价格}\r\n");
            templateString.Append("销售时间:#{销售时间}\r\n");
            templateString.Append("点送方式:#{点送方式}\r\n");
            // Baking builds get four extra lines between the delivery-mode line and the remark
            // line.
            if (PosClientContext.IndustryVersion == IndustryVersion.Baking)
            {
                templateString.Append("当前日期:#{当前日期}\r\n");
                templateString.Append("保质期:#{新保质期}\r\n");
                templateString.Append("配方:#{自定义2}\r\n");
                templateString.Append("储存方式:#{自定义3}\r\n");
            }
            templateString.Append("备注:#{备注}\r\n");
            templateString.Append("  #{页码}");
            return templateString.ToString();
        }


        /// <summary>
        /// 取得标签纸张大小
        /// </summary>
        /// <returns></returns>
        protected override Size GetPageSize()
        {
            string size = string.Empty;

            // The stored template's spec type is used only when that template has non-empty text.
            if (labelPrintTemplateModel != null && !string.IsNullOrEmpty(labelPrintTemplateModel.template))
            {
                size = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == labelPrintTemplateModel.specType)?.SpecTypeValue;
            }

            if (string.IsNullOrEmpty(size))
            {
                size = settingRepository.GetValue(SystemSettingKey.LabelPrinterTemplateSize, "");
                if(string.IsNullOrEmpty(size))
                {
                    size = PosClientContext.SpecTypeArr[0]?.SpecTypeValue;
                }
            }

            int width = 40, height = 30;
            // Only the first two '*' parts are read: "50*40" gives 50×40 and "60*40*10" gives
            // 60×40. Text without '*' or with a non-numeric part returns the 40×30 default.
            if (!string.IsNullOrEmpty(size) && size.Contains("*") && int.TryParse(size.Split('*')[0], out width) && int.TryParse(size.Split('*')[1], out height))
            {
                return new Size(width, height);
            }
            else
            {
                return new Size(40, 30);
            }
        }

        /// <summary>
        /// 获取标签的模板
        /// </summary>
        /// <returns></returns>
        protected override string OnGetTemplate()
        {
            ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

            string templateString = string.Empty;
            string size = "";
            // The file is looked up under the print template directory using the name passed to
            // the constructor.
            string templatePath = Path.Combine(PosClientContext.DptPrintTemplatePath, _printTempateFileName);
            string saleTagUid = settingRepository.GetValue(SystemSettingKey.PosLabelSetIndex, "");
            saleTagUid = string.IsNullOrEmpty(saleTagUid) ? "0" : saleTagUid;
            ILabelPrintingTemplateRepository labelPrinterTemplateRepository = ObjectsContainer.GetObject<ILabelPrintingTemplateRepository>();
            // Reloaded here instead of reading the constructor's fields, so a setting change after
            // construction affects the template text but not GetPageSize.
            LabelPrintingTemplate labelPrintTemplateModel = labelPrinterTemplateRepository.GetLablePrintingTemplate(Convert.ToInt64(saleTagUid));

            if (labelPrintTemplateModel != null && !string.IsNullOrEmpty(labelPrintTemplateModel.template))
            {
                templateString = labelPrintTemplateModel.template;
                size = PosClientContext.SpecTypeArr.FirstOrDefault(T => T.SpecType == labelPrintTemplateModel.specType)?.SpecTypeValue;
            }
            else
            {
                if (File.Exists(templatePath))
                {
                    templateString = File.ReadAllText(templatePath);
                }
                else
                {
                    if (!Directory.Exists(PosClientContext.DptPrintTemplatePath))
                    {
                        Directory.CreateDirectory(PosClientContext.DptPrintTemplatePath);
                    }
                    templateString = DefaultTemplate();
                    // Writing the default back means later calls read the file, so edits to that
                    // file take effect on the next print.
                    File.WriteAllText(templatePath, templateString);
                }
            }

            if (string.IsNullOrEmpty(size))
            {
                size = settingRepository.GetValue(SystemSettingKey.LabelPrinterTemplateSize, "");
                if (string.IsNullOrEmpty(size))
                {
                    size = PosClientContext.SpecTypeArr[0].SpecTypeValue;
                }
            }
            

            return templateString;
        }

        protected override string GetLabelTypeName()
        {
            string printTempateFileName = _printTempateFileName;
            if (!string.IsNullOrEmpty(printTempateFileName))
            {
                if (printTempateFileName.EndsWith(".dpt", StringComparison.OrdinalIgnoreCase))
                {
                    // For example, "Cup.DPT" becomes "Cup"; only one trailing suffix is removed.
                    printTempateFileName = printTempateFileName.Substring(0, printTempateFileName.Length - ".dpt".Length);
                }

                return printTempateFileName;
            }

            // A null or empty file name falls back to the base class's name.
            return base.GetLabelTypeName();
        }

        /// <summary>
        /// 初始化打印公共属性
        /// </summary>
        /// <param name="commonProperty"></param>
        /// <param name="model"></param>
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Only a CashierLabelPrinterTempModel sets these fields; any other model leaves
            // commonProperty unchanged.
            P.CashierLabelPrinterTempModel tmpModel = model as PosTouch.P.CashierLabelPrinterTempModel;
            if (tmpModel != null)
            {
                commonProperty.DeviceName = "标签打印机(收银)";
                commonProperty.OrderSN = tmpModel.SN;
                commonProperty.TableInfo = string.Empty;
            }
        }
    }
}
