/*
 * Defines the settings and address types that configure print adapters, and the PrintObject data
 * model that templates read. A PrintObject holds a list of named PrintProperty values. Templates
 * look fields up by name, ignoring case, through a dictionary built lazily from that list. Each
 * property formats itself: plain values through TemplateFieldFormatter, and collections as nested
 * PrintObject sequences. Selector lets a template pick an object by name, and CommonProperty
 * carries order, device and text details alongside the fields.
 */
using Newtonsoft.Json;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections;
using System.Collections.Generic;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// 公共属性
    /// </summary>
    public class CommonProperty
    {
        /// <summary>
        /// 小票打印文本
        /// </summary>
        public string PrintContext { get; set; }

        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderSN { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 设备名
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// 设备id
        /// </summary>
        public long? DeviceId { get; set; }

        /// <summary>
        /// ip 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 驱动名
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// 桌号信息
        /// </summary>
        public string TableInfo { get; set; }

        /// <summary>
        /// 商品信息
        /// </summary>
        public string ProductInfo { get; set; }

        /// <summary>
        /// 打印时是否要检查打印机状态
        /// </summary>
        public bool IsCheckPrinterState { get; set; } = true;

        /// <summary>
        /// 收银员信息
        /// </summary>
        public string CashierInfo { get; set; }
    }

    /// <summary>
    /// 本地设备类型
    /// </summary>
    public class LocalDevice
    {
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// 加密码
        /// </summary>
        public string SafeCode { get; set; }

        /// <summary>
        /// 解密码
        /// </summary>
        public string SafeKey { get; set; }

        /// <summary>
        /// 设备IP
        /// </summary>
        public string Ip { get; set; }

        /// <summary>
        /// 端口
        /// </summary>
        public int? Port { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        public int? DeviceType { get; set; }
    }

    /// <summary>
    /// Each printer kind has its own list, and any list may be null. FeedPage defaults to 4 and
    /// LabelDirection to 1. IsTotalPrinter can be set only from this assembly or from derived
    /// classes, not by callers filling in settings.
    /// </summary>
    public class PrintAdapterSettings
    {
        /// <summary>
        /// 自动开钱箱
        /// </summary>
        public bool AutoOpenCashBox { get; set; }

        /// <summary>
        /// 整单打印机
        /// </summary>
        public PrinterType PrinterType { get; set; }

        /// <summary>
        /// 是否是整单打印机（如果是compositeAdapter则返回false并拆分成多个adapter）
        /// </summary>
        public bool IsTotalPrinter { get; protected internal set; }

        /// <summary>
        /// 本地打印机报蜂鸣响。since v2.7.1
        /// </summary>
        public bool Beep { get; set; }

        /// <summary>
        /// Net 打印机
        /// </summary>
        public List<NetPrinterAddress> NetPrinters { get; set; }

        /// <summary>
        /// USB 打印机
        /// </summary>
        public List<UsbPrinterAddress> UsbPrinters { get; set; }

        /// <summary>
        /// 百安串口打印机
        /// </summary>
        public List<TPLPrinterAddress> TPLPrinters { get; set; }

        /// <summary>
        /// Windows 打印机
        /// </summary>
        public List<WindowsPrinterAddress> RawPrinters { get; set; }

        /// <summary>
        /// Xps 打印机
        /// </summary>
        public List<WindowsPrinterAddress> XpsPrinters { get; set; }

        /// <summary>
        /// 走纸页数(4|5|6)
        /// </summary>
        public int FeedPage { get; set; } = 4;

        /// <summary>
        /// 串口打印机
        /// </summary>
        public List<SerialPortPrinterAddress> SerialPortPrinters { get; set; }


        /// <summary>
        /// GDI 打印机
        /// </summary>
        public List<WindowsPrinterAddress> GDIPrinters { get; set; }

        /// <summary>
        /// RFID 标签打印机
        /// </summary>
        public List<WindowsRFIDPrinterAddress> RFIDPrinters { get; set; }

        /// <summary>
        /// 云标签打印机
        /// </summary>
        public List<CloudPrinterAddress> CloudPrinters { get; set; }

        /// <summary>
        /// 标签打印方向
        /// </summary>
        public int LabelDirection { get; set; } = 1;

        /// <summary>
        /// 串口打印机
        /// </summary>
        public List<SerialPortPrinterAddress> ParallelPrinters { get; set; }
    }

    /// <summary>
    /// A USB printer is located by DevicePath; its other settings come from ClientPrinterSetting.
    /// </summary>
    public class UsbPrinterAddress : ClientPrinterSetting
    {
        public string DevicePath { get; set; }
    }

    /// <summary>
    /// TPL 串口打印机
    /// </summary>
    public class TPLPrinterAddress
    {
        public string DevicePath { get; set; }
    }

    public class WindowsPrinterAddress : ClientPrinterSetting
    {
        public string PrinterName { get; set; }
    }


    /// <summary>
    /// BaudRate defaults to 9600. PrintAdapterSettings uses this same type for both
    /// SerialPortPrinters and ParallelPrinters.
    /// </summary>
    public class SerialPortPrinterAddress
    {
        /// <summary>
        /// 端口名称(例如："COM1")
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 波特率
        /// </summary>
        public int BaudRate { get; set; } = 9600;
    }

    /// <summary>
    /// ReserveDevices holds items of this same type, so a backup printer can list backups of its
    /// own.
    /// </summary>
    public class NetPrinterAddress : ClientPrinterSetting
    {
        public string Address { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// 设置打印机类型(倍麟RF|文谱|杭州精臣|斑马)
        /// </summary>
        public PrintAdapter.TicketPrinters.TicketPrinterDevice DeviceType { get; set; }

        /// <summary>
        /// 备用打印机地址
        /// </summary>
        public IEnumerable<NetPrinterAddress> ReserveDevices { get; set; }
    }

    public class CloudPrinterAddress
    {
        /// <summary>
        /// These two constants are the Type values defined here; Sn and Key mirror the fields that
        /// AddPrinters requires for a cloud printer.
        /// </summary>
        public const string TYPE_Feie = "Feie";
        public const string TYPE_Xprinter = "Xprinter";

        public string Type { get; set; }
        public string Sn { get; set; }
        public string Key { get; set; }
    }

    /// <summary>
    /// Windows下的本地RFID打印机
    /// </summary>
    public class WindowsRFIDPrinterAddress
    {
        /// <summary>
        /// 打印机名称
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// 打印头方向偏移(1-4)
        /// </summary>
        public int RFIDVersion { get; set; }
    }

    public class PrintObject : ITemplateInstance, ISelectorSource
    {
        private List<PrintProperty> properties;

        /// <summary>
        /// The list is the source of truth. The dictionary is a lookup cache built from it on first
        /// use and dropped whenever Properties is reassigned.
        /// </summary>
        private Dictionary<string, PrintProperty> dicProperties;

        public List<PrintProperty> Properties
        {
            get { return properties; }

            // Replacing the list drops the cache so the next lookup rebuilds it. Changing the
            // existing list in place does not drop it, so properties added after the first lookup
            // are not found.
            set
            {
                properties = value;
                dicProperties = null;
            }
        }

        public string Selector { get; set; }

        /// <summary>
        /// Builds the cache on the first lookup with ordinal case-insensitive keys, so "Total" and
        /// "total" find the same entry, and when two properties share a name the later one wins. A
        /// null or empty list leaves the cache null, so the build is retried on every call and each
        /// lookup returns null.
        /// </summary>
        private PrintProperty GetProperty(string field)
        {
            if (dicProperties == null)
            {
                if (properties != null && properties.Count > 0)
                {
                    Dictionary<string, PrintProperty> dic = new Dictionary<string, PrintProperty>(StringComparer.OrdinalIgnoreCase);
                    foreach (PrintProperty pair in properties)
                    {
                        dic[pair.Name] = pair;
                    }

                    dicProperties = dic;
                }
            }

            PrintProperty property = null;
            if (dicProperties != null)
            {
                dicProperties.TryGetValue(field, out property);
            }

            return property;
        }

        /// <summary>
        /// An unknown field gives an empty string, so the template prints nothing there. A known
        /// field uses the template's format, or its own Format when that is null or empty.
        /// </summary>
        public string FormatFieldValue(TemplateBuildArgs args, string field, string format)
        {
            var printProperty = GetProperty(field);
            if (printProperty != null)
            {
                return printProperty.FormatValue(format);
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike FormatFieldValue, an unknown field gives null rather than an empty string, so a
        /// missing field can be told apart from a blank one. A known field is formatted with its
        /// own Format.
        /// </summary>
        public string GetFieldValue(TemplateBuildArgs args, string field)
        {
            var printProperty = GetProperty(field);
            if (printProperty != null)
            {
                return printProperty.FormatValue(null);
            }

            return null;
        }

        /// <summary>
        /// Returns the raw value cast to IEnumerable, so a PrintCollectionsProperty yields its
        /// PrintObject rows. A value that is not enumerable gives null, while a string value comes
        /// back as its characters.
        /// </summary>
        public IEnumerable GetListValue(TemplateBuildArgs args, string field)
        {
            var printProperty = GetProperty(field);
            if (printProperty != null)
            {
                return printProperty.GetValue() as IEnumerable;
            }

            return null;
        }

        /// <summary>
        /// Always null, so lists are never filtered through this source.
        /// </summary>
        public ITemplateElementFilter GetListFilter(TemplateBuildArgs args, string field)
        {
            return null;
        }

        /// <summary>
        /// The comparison ignores case. A null Selector matches nothing, even when selectorName is
        /// also null.
        /// </summary>
        public bool IsSelector(string selectorName)
        {
            return Selector != null && string.Equals(Selector, selectorName, StringComparison.OrdinalIgnoreCase);
        }

        public CommonProperty CommonProperty { get; set; }
    }


    public class PrintProperty<T> : PrintProperty
    {
        public T Value { get; set; }

        public string DefaultText { get; set; }

        public string Format { get; set; }

        /// <summary>
        /// When Format is empty, this returns Value.ToString() directly instead of going through
        /// TemplateFieldFormatter. So 12.345m gives "12.345" here but "12.35" from
        /// FormatValue(null). A null Value gives DefaultText in both cases.
        /// </summary>
        public string GetText()
        {
            if (Value == null)
            {
                return DefaultText;
            }
            else if (string.IsNullOrEmpty(Format))
            {
                return Value.ToString();
            }
            else
            {
                return FormatValue(null);
            }
        }

        public override object GetValue()
        {
            return this.Value;
        }

        /// <summary>
        /// A non-empty formatInfo from the template overrides the property's own Format, which
        /// applies only when formatInfo is null or empty. For a non-nullable value type T, Value ==
        /// null is never true, so DefaultText applies only to reference or nullable types.
        /// </summary>
        public override string FormatValue(string formatInfo)
        {
            if (Value == null)
            {
                return DefaultText;
            }

            if (string.IsNullOrEmpty(formatInfo))
            {
                formatInfo = Format;
            }

            return TemplateFieldFormatter.FormatValue(Value, formatInfo);
        }
    }

    /// <summary>
    /// Holds nested PrintObject rows for template loops. Used as a plain field it formats to an
    /// empty string, and enumerating it forwards to Value, which must be non-null.
    /// </summary>
    public class PrintCollectionsProperty : PrintProperty, IEnumerable<PrintObject>
    {
        public IEnumerable<PrintObject> Value { get; set; }

        public string DefaultText { get; set; }

        public override object GetValue()
        {
            return this.Value;
        }

        public override string FormatValue(string format)
        {
            return string.Empty;
        }

        public IEnumerator<PrintObject> GetEnumerator()
        {
            return Value.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)Value).GetEnumerator();
        }
    }

    /// <summary>
    /// Name is the key PrintObject uses to find a field, ignoring case. Each subclass decides how
    /// its value is exposed and formatted.
    /// </summary>
    public abstract class PrintProperty
    {
        public string Name { get; set; }

        public string TypeName { get; set; }

        public abstract object GetValue();

        public abstract string FormatValue(string format);
    }
}
