/*
 * Holds a printer setting row as kept in the PrinterSetting table, where content carries JSON for
 * one of the PrinterSettingContent subclasses describing how to reach the printer: serial,
 * parallel, USB, network, driver or cloud. GetContent deserializes that JSON into whichever
 * subclass the caller names. WebLabelPrinterSpec carries the label page size and margins that
 * PrintModelTemplateDataReader turns into page geometry.
 */
using PeltaLin.Infrastructure.Data;
using PeltaLin.Comm;
using PeltaLin.Comm.Serialize;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System.Drawing.Printing;

namespace PeltaLin.Domain.Objects
{
    public class WebPrinterSetting
    {
        /// <summary>
        /// Row id, 0 until PrinterSettingRepository.Insert or SaveByName assigns the value read
        /// back from last_insert_rowid.
        /// </summary>
        public long id { get; set; }
        public string name { get; set; }
        public WebTicketType ticketType { get; set; }
        public WebPrinterType printerType { get; set; }
        public PrintTemplateSize printerSize { get; set; }
        /// <summary>
        /// JSON text of a PrinterSettingContent subclass, written to the database as is and read
        /// back through GetContent.
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// The caller picks T; nothing here checks that T agrees with printerType.
        /// </summary>
        public T GetContent<T>() where T : PrinterSettingContent
        {
            return JsonSerializer.Deserialize<T>(this.content);
        }
        public string remark { get; set; }
    }
    public class WebLabelPrinterSpec
    {
        /// <summary>
        /// Read as millimetres: PrintModelTemplateDataReader pairs these values with
        /// GraphicsUnit.Millimeter.
        /// </summary>
        public int pageWidth { get; set; }
        public int pageHeight { get; set; }
        public int marginLeft { get; set; }
        public int marginRight { get; set; }
        public int marginTop { get; set; }
        public int marginBottom { get; set; }
    }

    /// <summary>
    /// Common base so that GetContent can constrain T; name is shared by every connection kind.
    /// </summary>
    public abstract class PrinterSettingContent
    {
        public string name { get; set; }
    }

    public class SerialSettingContent : PrinterSettingContent
    {
        public string portName { get; set; }
        public int baudRate { get; set; }
    }
    public class ParallelSettingContent : PrinterSettingContent
    {
        public string portName { get; set; }
    }
    public class UsbSettingContent : PrinterSettingContent
    {
        public string key { get; set; }
        public string path { get; set; }
    }
    public class NetSettingContent : PrinterSettingContent
    {
        public string address { get; set; }
        public int port { get; set; }
    }
    public class DriveSettingContent : PrinterSettingContent
    {
        public string printerName { get; set; }
    }
    public class CloudSettingContent : PrinterSettingContent
    {
        /// <summary>
        /// 云to标志（Feie）
        /// </summary>
        public const string TYPE_Feie = "Feie";

        /// <summary>
        /// 云to标志（Xprinter）
        /// </summary>
        public const string TYPE_Xprinter = "Xprinter";

        /// <summary>
        /// 云to类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// SN
        /// </summary>
        public string sn { get; set; }

        /// <summary>
        /// 密钥
        /// </summary>
        public string key { get; set; }
    }
}
