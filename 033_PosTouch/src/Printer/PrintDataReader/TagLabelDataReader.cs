/*
 * Provides a base for label print data providers, plus a sales-product report ticket.
 * TagLabelDataReader answers the printing framework's interfaces mostly with fixed values. It
 * hands out the template, filters printers, fills task properties through the abstract
 * OnInitCommonProperty, and converts models and type names for retries; field reads return null
 * and pretreatment passes the template through. Its template can come from a text file named after
 * the label type, written from OnGetTemplate on first use. SaleProductDataReader builds a report
 * ticket whose table widths follow the stored ticket printer width.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace PosTouch.Printer.PrintDataReader
{
    /// <summary>
    /// 标签打印数据提供者基类
    /// </summary>
    public abstract class TagLabelDataReader : ITextTemplatePrintDataProvider, IPrinterFilter, IPrintTaskDescription, IPrinterInfoProvider
    {
        /// <summary>
        /// 获取打印模板页面数据,用这个标识打印机的打印方向，它的高度决定打印走纸的方向
        /// 比如100，50，100为横向打印，50，100，50纵向打印
        /// </summary>
        /// <returns></returns>
        protected abstract Size GetPageSize();
        /// <summary>
        /// Calls GetPageSize on each read, so a subclass may return a different size over time.
        /// </summary>
        public Size PageSize
        {
            get
            {
                return GetPageSize();
            }
        }
        /// <summary>
        /// 此为左上方为原点计算，右和下为负
        /// </summary>
        public PaddingWithGraphicsUnit MarginWithGraphicsUnit => null;
        /// <summary>
        /// 过滤适配器,根据子类进行重写不同规则
        /// </summary>
        /// <param name="printers"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        public IEnumerable<IPrintAdapter> Filter(IEnumerable<IPrintAdapter> printers, PrintAction action,object model)
        {
            return OnFilterAdapters(printers, action, model);
        }
        protected abstract void OnInitCommonProperty(CommonProperty commonProperty ,object model);
        /// <summary>
        /// A fresh CommonProperty per call; anything the subclass does not set keeps its defaults.
        /// </summary>
        public CommonProperty GetCommonProperty(object model)
        {
            CommonProperty commonProperty = new CommonProperty();
            OnInitCommonProperty(commonProperty, model);
            return commonProperty;
        }

        public int? GetPrintQuantity(object model)
        {
            return null;
        }

        public List<string> GetSpecArrayRead()
        {
            return null;
        }

        public string GetTemplate()
        {
            // With a label type name, the template lives in PrintTemplate/<name>.txt under the
            // application path, and the folder is created if missing. On the first call the file
            // does not exist, so OnGetTemplate's text is written there and returned. Later calls
            // read the file, so edits to it replace the built-in template. Without a name,
            // OnGetTemplate is used every time and nothing is written.
            var labelTypeName = GetLabelTypeName();
            if (!string.IsNullOrEmpty(labelTypeName))
            {
                string dirPath = Path.Combine(PosClientContext.ApplicationPath, "PrintTemplate");
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                string filePath = string.Format("{0}.txt", labelTypeName);
                filePath = Path.Combine(dirPath, filePath);
                if (File.Exists(filePath))
                {
                    return File.ReadAllText(filePath);
                }
                else
                {
                    var emptyLabelString = OnGetTemplate();
                    File.WriteAllText(filePath, emptyLabelString);
                    return emptyLabelString;
                }
            }
            return OnGetTemplate();
        }
        protected abstract string OnGetTemplate();

        public Padding Margin { get; private set; } = new Padding(10, 10, 0, 0);

        /// <summary>
        /// Both this explicit GetTemplateInfo and the public one return the Preview processor type;
        /// the adapter list is ignored.
        /// </summary>
        TemplateInfo ITextTemplatePrintDataProvider.GetTemplateInfo(IEnumerable<IPrintAdapter> printAdapters)
        {
            return new TemplateInfo
            {
                LabelPrintingTemplateType = TemplateProcessorType.Preview
            };
        }

        public TemplateInfo GetTemplateInfo()
        {
            return new TemplateInfo
            {
                LabelPrintingTemplateType = TemplateProcessorType.Preview
            };
        }

        public string Pretreatment(object model, string tpl, object source = null, IEnumerable sourceCollection = null)
        {
            // No pretreatment: the template comes back unchanged, and Read and ReadCollection
            // below return null for every field.
            return tpl;
        }

        public string Read(object model, string field, string format = null, object source = null, IEnumerable sourceCollection = null)
        {
            return null;
        }

        public IEnumerable ReadCollection(object model, string collectionName)
        {
            return null;
        }

        /// <summary>
        /// 设置打印总数
        /// </summary>
        /// <param name="categoryCount">打印分类总数</param>
        /// <param name="printPageSum">单据打印总页数</param>
        public void SetPrintTotalQuantity(int categoryCount, int printPageSum)
        {
        }
        /// <summary>
        /// 获取类型的名称
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetTypeName(Type type)
        {
            // Produces "FullName,AssemblyName", e.g. "A.B.Label,MyAsm", the form GetTypeFromName
            // parses back.
            return type.FullName + "," + type.Assembly.GetName().Name;
        }
        public string SerializeModel(object model)
        {
            return PrinterRetryUtils.SerializeModel(model);
        }

        public object DeserializeModel(string content)
        {
            return PrinterRetryUtils.DeserializeModel(content);
        }
        /// <summary>
        /// 根据类型名称得到类型
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static Type GetTypeFromName(string typeName)
        {
            // Splits on commas and uses only the first two parts: "A.B.Label,MyAsm" gives type
            // "A.B.Label" and assembly "MyAsm". A name without a comma makes arr[1] throw
            // IndexOutOfRangeException.
            var arr = typeName.Split(',');
            var type = arr[0];
            var assembly = arr[1];
            var assemblys = AppDomain.CurrentDomain.GetAssemblies();
            System.Reflection.Assembly currentAssembly = null;
            // Searches only assemblies already loaded into the current AppDomain, matching the
            // simple name case-insensitively; the first match wins.
            foreach (var t in assemblys)
            {
                if (string.Equals(t.GetName().Name, assembly, StringComparison.OrdinalIgnoreCase))
                {
                    currentAssembly = t;
                    break;
                }
            }
            // Null when the assembly is not loaded; Assembly.GetType also returns null when the
            // type is not in it.
            if (currentAssembly != null)
            {
                return currentAssembly.GetType(type);
            }
            return null;
        }

        /// <summary>
        /// 过滤使用打印机类型
        /// </summary>
        /// <param name="printers">打印机适配器集合</param>
        /// <param name="action">打印方式</param>
        /// <returns></returns>
        protected virtual IEnumerable<IPrintAdapter> OnFilterAdapters(IEnumerable<IPrintAdapter> printers, PrintAction action,object model)
        {
            // Keeps Printer, SharedPrinter and PosOpen adapters; a null printer list returns null.
            // The result is a lazy Where, so the Any check, the loop and the caller each enumerate
            // it again.
            IEnumerable<IPrintAdapter> result = printers?.Where((T) => T.PrintAdapterType == PrintAdapterType.Printer
            || T.PrintAdapterType == PrintAdapterType.SharedPrinter || T.PrintAdapterType == PrintAdapterType.PosOpen);
            if (result != null && result.Any())
            {
                foreach (var item in result)
                {
                    if (item != null && item.Settings != null)
                    {
                        // Turns off automatic cash-box opening on each kept adapter before the
                        // list is returned.
                        item.Settings.AutoOpenCashBox = false;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Backing field for ClientPrinterSize; SetClientPrinterSize below does not write to it.
        /// </summary>
        private Nullable<int> _clientPrinterSize;
        /// <summary>
        /// 已连接客户端打印机尺寸
        /// </summary>
        public Nullable<int> ClientPrinterSize
        {
            get
            {
                return _clientPrinterSize;
            }
            set
            {
                _clientPrinterSize = value;
            }
        }

        #region IPrinterInfoProvider成员
        /// <summary>
        ///     一行字符数量，小于0时采用打印装置默认值
        /// </summary>
        int IPrinterInfoProvider.LineCharCount
        {
            get
            {
                return -1;
            }
        }
        /// <summary>
        ///     打印机尺寸，不同打印机对换行处理不同
        /// </summary>
        int IPrinterInfoProvider.PrinterSize
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        ///     打印小票时打印最后空白行数，小于0表示使用上次的模板中设置的行数
        /// </summary>
        int IPrinterInfoProvider.LastEmptyLine
        {
            get
            {
                return 0;
            }
        }


        void IPrinterInfoProvider.AfterParseRow(TemplateBuildArgs args, object model, IList<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows.TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.BeforeParseRows(TemplateBuildArgs args, object model, IList<PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer.Rows.TemplateRow> rows)
        {
        }

        void IPrinterInfoProvider.CheckTemplate(object model, ref string template)
        {
        }

        string IPrinterInfoProvider.GetPrinterImagePath(string imageName)
        {
            // Null when the image manager has no entry for the name; otherwise its stored image
            // path.
            var printerImage = PrinterImageManager.GetPrinterImage(imageName);
            if (printerImage == null)
            {
                return null;
            }
            return printerImage.imagePath;
        }
        void IPrinterInfoProvider.ReportUsed()
        {
        }
        public void CheckQrcContent(ref string qrcContent)
        {
            // Rewrites content that starts with the custom scheme prefix checked below, compared
            // case-insensitively. Example: for the prefix followed by "host/a/b", the search
            // begins after the prefix and finds the '/' after "host", so baseUrl is the prefix
            // plus "host/" and the tail is "a/b". If AreaDomainMap.TryParseUri succeeds with a
            // non-empty result, that result gets a trailing '/' if needed and the tail is
            // appended. With no '/' after the host, or a failed parse, qrcContent stays as given.
            if (!string.IsNullOrEmpty(qrcContent))
            {
                var content = qrcContent.Trim();
                if (content.StartsWith("peltalin://", StringComparison.OrdinalIgnoreCase))
                {
                    int schemeIndex = content.IndexOf('/', "peltalin://".Length);
                    if (schemeIndex >= 0)
                    {
                        var baseUrl = content.Substring(0, schemeIndex + 1);
                        if (AreaDomainMap.TryParseUri(ref baseUrl) && !string.IsNullOrEmpty(baseUrl))
                        {
                            if (baseUrl[baseUrl.Length - 1] != '/')
                            {
                                baseUrl += "/";
                            }
                            qrcContent = baseUrl + content.Substring(schemeIndex + 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing; the ClientPrinterSize property is set separately.
        /// </summary>
        public void SetClientPrinterSize(int? printSize)
        {
        }
        #endregion

        /// <summary>
        /// 得到标签类型名称
        /// </summary>
        /// <returns></returns>
        protected virtual string GetLabelTypeName()
        {
            // Null by default, so GetTemplate skips the file lookup unless a subclass supplies a
            // name.
            return null;
        }
    }

    /// <summary>
    /// 销售商品报表小票信息
    /// </summary>
    public class SaleProductDataReader : TagTicketDataReader
    {

        /// <summary>
        /// Reads the stored option on each call: 58, 80 and 110 map to their sizes, and any other
        /// width maps to Ticket80. No state is kept, so each template build reflects the current
        /// option.
        /// </summary>
        protected override PrintTemplateSize? OnGetPrinterSize()
        {
            var userOption = PeltaLin.Infrastructure.ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.IUserOptionRepository>().Get();

            switch (userOption.SelectedTicketPrinterTemplate)
            {
                case 58:
                    return PrintTemplateSize.Ticket58;
                case 80:
                    return PrintTemplateSize.Ticket80;
                case 110:
                    return PrintTemplateSize.Ticket110;
                default:
                    return PrintTemplateSize.Ticket80;
            }
        }
        /// <summary>
        /// 根据打印机宽度，得到tables的尺寸
        /// </summary>
        /// <param name="printTemplateSize"></param>
        /// <returns></returns>
        private string GetTableCols(PrintTemplateSize? printTemplateSize)
        {
            // Ticket80 gives columns of 26, 11 and 11; Ticket110 gives 35, 15 and 15; Ticket58 and
            // null use 16, 7 and 8.
            switch (printTemplateSize)
            {
                case PrintTemplateSize.Ticket80:
                    return "#table{26,11,11}";
                case PrintTemplateSize.Ticket110:
                    return "#table{35,15,15}";
                default:
                    return "#table{16,7,8}";
            }
        }
        protected override string OnGetTemplate()
        {
            StringBuilder printContent = new StringBuilder();
            printContent.AppendLine("[$销售商品报表$]-align<center>-font<large>-blod<true>");
            printContent.AppendLine("统计开始时间：#{统计开始时间}");
            printContent.AppendLine("统计结束时间：#{统计结束时间}");
            printContent.AppendLine(GetTableCols(OnGetPrinterSize()));
            printContent.AppendLine();
            // Header row with fixed captions in the three columns, printed once above the item
            // block between the paired #item lines.
            printContent.AppendLine("#col{0}商品名称#col{1}[$数量$]-align<right>#col{2}[$小计$]-align<right>");
            printContent.AppendLine("#item");
            printContent.AppendLine("#col{0}#{商品名称}#col{1}#{数量}-align<right>#col{2} #{小计}-align<right>");
            printContent.AppendLine("#item");
            printContent.AppendLine();
            // The totals follow the item block on one line of three placeholders.
            printContent.AppendLine("总数量：#{总数量} 总金额：#{总金额} 总金额(含口味)：#{总金额(含口味)}");
            return printContent.ToString();
        }
        protected override void OnInitCommonProperty(CommonProperty commonProperty, object model)
        {
            // Sets just the device name; other properties keep their defaults and the model is
            // ignored.
            commonProperty.DeviceName = "销售商品报表";
        }
    }
}
