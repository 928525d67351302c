/*
 * Describes a template-driven print request. The outer model names the user, source device and
 * sequence and carries a shared template map. Each PrintReceiptCommonRequestItem targets one
 * printer with an action, a template or template reference, and its print data or kitchen display
 * payload. An item also carries a copy count and optional page settings.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using System;
using System.Collections.Generic;

namespace PeltaLin.HostExtension.Objects
{
    public class PrintReceiptCommonRequestModel
    {
        public int UserId { get; set; }

        public string FromDeviceId { get; set; }

        public int Sequence { get; set; }

        public bool IsHostRequest { get; set; }

        /// <summary>
        /// 打印模板key-value映射
        /// </summary>
        public Dictionary<string, string> TemplateMap { get; set; }

        /// <summary>
        /// 打印项
        /// </summary>
        public List<PrintReceiptCommonRequestItem> PrintItems { get; set; }

        /// <summary>
        /// IsRePrint applies to the whole request, not to each item.
        /// </summary>
        public bool IsRePrint { get; set; }
    }

    /// <summary>
    /// Item fields are independent settable properties. PrintCount starts at 1 rather than 0, so an
    /// item that never sets it still asks for one copy.
    /// </summary>
    public class PrintReceiptCommonRequestItem
    {
        /// <summary>
        /// 打印动作
        /// </summary>
        public PrintAction Action { get; set; }

        /// <summary>
        /// 目标打印机标识
        /// </summary>
        public long PrinterUId { get; set; }

        /// <summary>
        /// 打印模板
        /// </summary>
        public string Template { get; set; }

        /// <summary>
        /// 模板引用标识
        /// </summary>
        public string TemplateRefId { get; set; }

        /// <summary>
        /// 打印数据
        /// </summary>
        public PrintModel TaskModel { get; set; }

        /// <summary>
        /// 厨显
        /// </summary>
        public KDSNoticeModel KDSNoticeModel { get; set; }

        /// <summary>
        /// 打印数量
        /// </summary>
        public int PrintCount { get; set; } = 1;

        /// <summary>
        /// 打印项描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 打印参数
        /// </summary>
        public CommonPrintPageSetting PageSetting { get; set; }
    }

    /// <summary>
    /// Pairs a KitchenOrder object with a raw Data string for the kitchen display part of an item.
    /// </summary>
    public class KDSNoticeModel
    {
        public KitchenOrder KitchenOrder { get; set; }

        public string Data { get; set; }
    }

    /// <summary>
    /// Page size and four margins stored as plain integers. No units are fixed here, and every
    /// field is 0 when unset.
    /// </summary>
    public class CommonPrintPageSetting
    {
        public int PageWidth { get; set; }

        public int PageHeight { get; set; }

        public int MarginLeft { get; set; }

        public int MarginTop { get; set; }

        public int MarginRight { get; set; }

        public int MarginBottom { get; set; }
    }
}
