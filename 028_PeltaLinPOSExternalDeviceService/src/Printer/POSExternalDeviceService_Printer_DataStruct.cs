using System.Collections.Generic;
using System.Windows.Xps;
using System.Printing;
 using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.TicketPrinters;
using System.Xml.Serialization;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    #region 公共属性(小票HTML打印模板，标签打印模板用到的动态属性)
    //公共属性
    public class CommonProperty {
		/// <summary>
		/// These properties are read by name when the receipt HTML template and label templates are
		/// rendered, so renaming one would break those templates.
		/// </summary>
		public string OrderSN { get; set; }
		public string Description { get; set; } 
		//打印机名
		public string DeviceName { get; set; }
		public string TableInfo { get; set; }
	}
    #endregion

    #region 打印机设备类

/// <summary>
/// 打印机设置
/// </summary>
public class PrintAdapterSettings
{
    /// <summary>
    /// 自动开钱箱
    /// </summary>
    public bool AutoOpenCashBox { get; set; }
    /// <summary>
    /// 打印端打印机类型 CorpPrinterType 或 UserPrinterType
    /// </summary>
    public PrinterType PrinterType { get; set; }
    /// <summary>
    /// 走纸行数
    /// </summary>
    public int FeedPage { get; set; } = 4;
    /// <summary>
    /// 标签打印方向
    /// </summary>
    public int LabelDirection { get; set; } = 1;
    /// <summary>
    /// 出单机，无单打印 - 响铃
    /// </summary>
    public bool Beep { get; set; }
    /// <summary>
    /// 网络打印机
    /// </summary>
    public List<NetPrinterAddress> NetPrinters { get; set; }
    /// <summary>
    /// USB打印机
    /// </summary>
    public List<UsbPrinterAddress> UsbPrinters { get; set; }
    /// <summary>
    /// 腾飞标签打印机
    /// </summary>
    public List<TPLPrinterAddress> TPLPrinters { get; set; }
    /// <summary>
    /// Gdi 离线打印机
    /// </summary>
    public List<WindowsPrinterAddress> RawPrinters { get; set; }
    /// <summary>
    /// Xps打印机
    /// </summary>
    public List<WindowsPrinterAddress> XpsPrinters { get; set; }
    /// <summary>
    /// 串口打印
    /// </summary>
    public List<SerialPortPrinterAddress> SerialPortPrinters { get; set; }    
    /// <summary>
    /// Gdi在线打印
    /// </summary>
    public List<WindowsPrinterAddress> GDIPrinters { get; set; }
}
    #endregion

    #region 所有打印机配置类
    /// <summary>
    /// Usb打印机
    /// </summary>
    public class UsbPrinterAddress
{
    /// <summary>
    /// 设备路径
    /// </summary>
    public string DevicePath { get; set; }
}
/// <summary>
/// TPL贴纸打印机
/// </summary>
public class TPLPrinterAddress
{
    /// <summary>
    /// 设备路径
    /// </summary>
    public string DevicePath { get; set; }
}
/// <summary>
/// GDI/Xps打印机
/// </summary>
public class WindowsPrinterAddress
{
    /// <summary>
    /// 打印机名称
    /// </summary>
    public string PrinterName { get; set; }
}
/// <summary>
/// 串口打印机
/// </summary>
public class SerialPortPrinterAddress
{
    /// <summary>
    /// 串口名称
    /// </summary>
    public string PortName { get; set; }
}

    /// <summary>
    /// 网络打印机
    /// </summary>
    public class NetPrinterAddress
    {
        /// <summary>
        /// This is the network printer's host or IP. Port is required, as a non-nullable int.
        /// </summary>
        public string Address { get; set; }
        public int Port { get; set; }
        public TicketPrinterDevice DeviceType { get; set; }
    }
    #endregion
}
