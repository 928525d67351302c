/*
 * Holds one printer's configuration as synced from the cloud: identity, printing area, connection
 * details, print mode, sort order, paper sizes and USB driver data. It also holds three rule
 * collections that switch ticket types on or off. Create builds an instance from a DataRow,
 * reading scalar columns directly and converting the text columns that hold rules into objects
 * with ToObject. The rule classes below it are the element types of those collections. They are
 * marked [Serializable], like ClientPrinter itself.
 */
namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Extensions;
    using PeltaLin.POSExternalDeviceServiceFramework.Printer;
    using POSExternalDeviceServiceFramework;

    /// <summary>
    /// 云端数据同步对象
    /// </summary>
    [Serializable]
    public class ClientPrinter
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 打印区域
        /// </summary>
        public string restaurantArea { get; set; }

        /// <summary>
        /// Filled in Create from the clientPrintTypeRule column's text. Each entry pairs a print
        /// type number with an enable flag, which the field docs say means 0 on and 1 off.
        /// </summary>
        public List<ClientPrintTypeRule> clientPrintTypeRule { get; set; }

        /// <summary>
        /// Filled in Create from the portTypeRule column's text as a single port type and value
        /// pair, not a list.
        /// </summary>
        public PortTypeRule portTypeRule { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? createDatetime { get; set; }

        /// <summary>
        /// 网页更新时间
        /// </summary>
        public DateTime? sysUpdateDatetime { get; set; }

        /// <summary>
        /// 打印机IP地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// OutsideDevice/PrintDeviceType 0=usb，1=网络办公打印机，2=网络热敏打印机
        /// </summary>
        public int deviceType { get; set; }

        /// <summary>
        /// 打印机方式
        /// 0=网络，1=云端，2=硬件，3=驱动，4=PDF
        /// </summary>
        public PrintModeEnum printMode { get; set; }

        /// <summary>
        /// 单子打印顺序
        /// </summary>
        public PrintSortType printSortType { get; set; }

        /// <summary>
        /// 打印机名称（驱动打印方式时有）
        /// </summary>
        public string drivePrintName { get; set; }

        /// <summary>
        /// Filled in Create from the printOrderTypeRule column's text, with the same 0 on and 1 off
        /// enable convention as clientPrintTypeRule.
        /// </summary>
        public List<PrintOrderTypeRule> printOrderTypeRule { get; set; }

        /// <summary>
        /// 用于驱动纸张打印区域
        /// </summary>
        public int? printSize { get; set; }

        /// <summary>
        /// Kept as a nullable int rather than a bool. Create reads it with GetNullableValue from
        /// the column of the same name.
        /// </summary>
        public int? isPrintDifTasteInSameProduct { get; set; }

        /// <summary>
        /// 云打印纸张尺寸(1代表80mm，0表示58mm)
        /// </summary>
        public int? cloundPrintSize { get; set; }

        /// <summary>
        /// USB打印名称
        /// </summary>
        public string usbPrintName { get; set; }

        /// <summary>
        /// USB打印注册表名称
        /// </summary>
        public string usbPrintRegistryKey { get; set; }

        /// <summary>
        /// USB打印驱动路径
        /// </summary>
        public string usbPrintFullPath { get; set; }

        /// <summary>
        /// 外设转换为添加云端数据
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        internal static ClientPrinter Create(System.Data.DataRow row)
        {
            // Most properties read the column of the same name, but three differ and must stay in
            // step with the table: printSortType reads printSort, cloundPrintSize reads printSize,
            // and printSize reads localPrintSize. The three rule fields are read as strings and
            // converted with ToObject, so those columns hold serialized text rather than child
            // rows. printMode and printSortType are read straight into their enum types. The
            // method is internal, so only code in this assembly can call it.
            return new ClientPrinter
            {
                uid = row.GetValue<long>("uid"),
                userId = row.GetValue<long>("userId"),
                name = row.GetValue<string>("name"),
                restaurantArea = row.GetValue<string>("restaurantArea"),
                // 打印规则
                clientPrintTypeRule = row.GetValue<string>("clientPrintTypeRule").ToObject<List<ClientPrintTypeRule>>(),
                // 打印机链接规则
                portTypeRule = row.GetValue<string>("portTypeRule").ToObject<PortTypeRule>(),
                createDatetime = row.GetNullableValue<DateTime>("createDatetime"),
                sysUpdateDatetime = row.GetNullableValue<DateTime>("sysUpdateDatetime"),
                address = row.GetValue<string>("address"),
                deviceType = row.GetValue<int>("deviceType"),
                printMode = row.GetValue<PrintModeEnum>("printMode"),
                drivePrintName = row.GetValue<string>("drivePrintName"),
                printOrderTypeRule = row.GetValue<string>("printOrderTypeRule").ToObject<List<PrintOrderTypeRule>>(),
                printSortType = row.GetValue<PrintSortType>("printSort"),
                cloundPrintSize = row.GetNullableValue<int>("printSize"),
                printSize = row.GetNullableValue<int>("localPrintSize"),
                usbPrintName = row.GetValue<string>("usbPrintName"),
                usbPrintRegistryKey = row.GetValue<string>("usbPrintRegistryKey"),
                usbPrintFullPath = row.GetValue<string>("usbPrintFullPath"),
                isPrintDifTasteInSameProduct = row.GetNullableValue<int>("isPrintDifTasteInSameProduct")
            };
        }
    }

    /// <summary>
    /// 启用和打印小票规则
    /// </summary>
    [Serializable]
    public class ClientPrintTypeRule
    {
        /// <summary>
        /// 小票类型
        /// </summary>
        public int clientPrintType { get; set; }

        /// <summary>
        /// 启动规则status =0启动，=1不启动
        /// </summary>
        public int enable { get; set; }
    }


    /// <summary>
    /// 端口规则
    /// </summary>
    [Serializable]
    public class PortTypeRule
    {
        /// <summary>
        /// 添加端口号
        /// </summary>
        public int portType { get; set; }

        /// <summary>
        /// 端口名称
        /// </summary>
        public string portValue { get; set; }
    }


    /// <summary>
    /// 小票类型
    /// </summary>
    [Serializable]
    public class PrintOrderTypeRule
    {
        /// <summary>
        /// 小票类型
        /// </summary>
        public int printOrderType { get; set; }

        /// <summary>
        /// 启动规则status =0启动，=1不启动
        /// </summary>
        public int enable { get; set; }
    }
}
