using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 打印模板
    /// </summary>
    public class PrintTemplate
    {
        /// <summary>
        /// 模板Id
        /// </summary>
        public long UId { get; set; }

        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 模板种类
        /// </summary>
        public PrintTemplateType TemplateType { get; set; }

        /// <summary>
        /// 模板类型
        /// </summary>
        public PrintTemplateSize TemplateSize { get; set; }

        /// <summary>
        /// 模板名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 模板内容
        /// </summary>
        public string MetaData { get; set; }

        /// <summary>
        /// 模板内容
        /// </summary>
        public string JsonData { get; set; }

        /// <summary>
        /// 系统默认模板是否已创建
        /// </summary>
        public int IsSystemDefault { get; set; }

        /// <summary>
        /// 系统定义的模板tag列表-用于区分是否为系统模板
        /// </summary>
        public string SystemTemplateFlag { get; set; }

        /// <summary>
        /// 模板缩略图url
        /// </summary>
        public string ThumbnailUrl { get; set; }

        /// <summary>
        /// 是否启用1、启用；0、停用
        /// </summary>
        public int Enable { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDatetime { get; set; }

        /// <summary>
        /// 更改日期
        /// </summary>
        public DateTime SysUpdateDatetime { get; set; }

        /// <summary>
        /// 打印机类型
        /// </summary>
        public PrintPrinterType PrintType { get; set; }

        /// <summary>
        /// 交接班数据
        /// </summary>
        public string  HandOverData { get; set; }

        /// <summary>
        /// Which orders the template prints (column useType); null when the row has none.
        /// </summary>
        public PrintUseType? UseType { get; set; }
    }



    /// <summary>
    /// A section of the hand-over report layout, holding its own visibility and zero-hiding flags
    /// along with its items.
    /// </summary>
    public class HandOverData
    {
        public string name { get; set; }
        public bool isVisiable { get; set; }
        public bool zeroHide { get; set; }
        public int bigType { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new section never has null Items.
        /// </summary>
        public List<HandOverDataItem> Items { get; set; } = new List<HandOverDataItem>();

    }

    /// <summary>
    /// One line within a hand-over section; subType identifies the line inside its section's
    /// bigType.
    /// </summary>
    public class HandOverDataItem
    {
        public string name { get; set; }        
        public bool isVisiable { get; set; }
        public bool zeroHide { get; set; }
        public int subType { get; set; }

    }
}
