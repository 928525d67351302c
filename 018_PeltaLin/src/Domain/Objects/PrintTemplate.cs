namespace PeltaLin.Domain.Objects
{
    using System;
    using PeltaLin.Infrastructure.Objects.TypeCoding;

    /// <summary>
    /// Template purpose; the comments give each kind's name.
    /// </summary>
    public enum PrintTemplateType
    {
    	/// <summary>
        /// 小票
        /// </summary>
        Ticket,

        /// <summary>
        /// 送货单
        /// </summary>
        Ship,

        /// <summary>
        /// 厨单
        /// </summary>
        Kitchen,

        /// <summary>
        /// 订单
        /// </summary>
        OrderReceived,
                
        /// <summary>
        /// 预结单
        /// </summary>
        PreOrder,

        /// <summary>
        /// 结账单
        /// </summary>
        Bill,

        /// <summary>
        /// 发票
        /// </summary>
        Invoice,
    }

    /// <summary>
    /// Paper width; the numeric values are set explicitly, so reordering keeps them.
    /// </summary>
    public enum PrintTemplateSize
    {
        
        Ticket58 = 0, //58mm
        
        Ticket80 = 1, //80mm

        Ticket110 = 2, //110mm
    }
    /// <summary>
    /// Template record; the comment below lists the matching column names.
    /// </summary>
    public class PrintTemplate
    {        
        //{"UID", "USER_ID", "TEMPLATE_TYPE", "TEMPLATE_SIZE", "NAME", "META_DATA", "JSON_DATA", "SYSTEM_DEFAULT", "SYSTEM_TEMPLATE_FLAG", "THUMBNAIL_URL", "ENABLE", "CREATE_DATETIME", "SYS_UPDATE_DATETIME", "PRINT_TYPE" };
        public long UId { get; set; }
        public long UserId { get; set; }
        public PrintTemplateType TemplateType { get; set; }
        public PrintTemplateSize TemplateSize { get; set; }
        public string Name { get; set; }
        public string MetaData { get; set; }
        public string JsonData { get; set; }
        /// <summary>
        /// Integer flag rather than bool.
        /// </summary>
        public int IsSystemDefault { get; set; }
        public string SystemTemplateFlag { get; set; }
        public string ThumbnailUrl { get; set; }
        /// <summary>
        /// Integer flag rather than bool.
        /// </summary>
        public int Enable { get; set; }
        public DateTime CreateDatetime { get; set; }
        public DateTime SysUpdateDatetime { get; set; }
        public WebPrinterType PrintType { get; set; }
    }
}
