namespace PeltaLin.POSExternalDeviceServiceFramework.Printer
{
    /// <summary>
    /// Selects which kind of print job a setting or filter applies to. None (-1) and All (0) are
    /// selectors, not real jobs, so code that matches on a job kind must treat them on their own.
    /// </summary>
    public enum PrintAction
    {
        /// <summary>
        /// Default for an unset action. It sits below All so that only non-negative values name a
        /// print scope.
        /// </summary>
        [Infrastructure.Attributes.EnumDescription("缺省")]
        None = -1,

        /// <summary>
        /// Matches every job kind when used as a filter. It is never the kind of a single job.
        /// </summary>
        [Infrastructure.Attributes.EnumDescription("全部")]
        All = 0,

        [Infrastructure.Attributes.EnumDescription("票据打印")]
        Ticket = 1,

        [Infrastructure.Attributes.EnumDescription("价签打印")]
        Label = 2,

        [Infrastructure.Attributes.EnumDescription("厨房票据")]
        KitchenTicket = 3,

        [Infrastructure.Attributes.EnumDescription("宠物美容单打印")]
        PetBeautyList = 4,

        [Infrastructure.Attributes.EnumDescription("配送票据打印")]
        ShipTicket = 5,

        [Infrastructure.Attributes.EnumDescription("接单票据打印")]
        WebOrderReceiveTicket = 6,

        [Infrastructure.Attributes.EnumDescription("预结票据打印")]
        PreOrderTicket = 7,

        [Infrastructure.Attributes.EnumDescription("压桌票据打印")]
        BillTicket = 8,

        /// <summary>
        /// The highest value. A range check on real job kinds runs from 1 to 9.
        /// </summary>
        [Infrastructure.Attributes.EnumDescription("发票小票")]
        InvoiceTicket = 9,

        [Infrastructure.Attributes.EnumDescription("开钱箱并打印")]
        OpenCashBoxAndPrintPaper = 10,
        AfterNotifyOrderSucceed = 11,
        Fire = 12,
        KictTicket,
        Print,
        PrintTag,
        TicketPrint,
        /// <summary>
        /// 文本标签打印（收银标签）
        /// </summary>
        PrintText,
        /// <summary>
        /// 外卖退单小票
        /// </summary>
        WebOrder_RefundTicket,
        TemplatePrint = 34001,
        // Sent by the restaurant floor's host print (HostPrintHelper.DoKDS): a kitchen order for a kitchen display.
        KDSPrint = 37501,
        // Slips of the web-order notices (ThirdPartWebOrderSyncFilter): delivery time changed, remark changed, delivery status, preparation reminder (wt-s7web).
        ORDER_DELIVERY_TIME_UPDATE = 42000,
        ORDER_COMMENT_UPDATE = 42001,
        ORDER_DELIVERY_STATUS_NOTICE = 42002,
        ORDER_PREPARATION_NOTICE = 42003,
        // The job kinds 061's PrintDataProvider picks printers for besides the receipt (Ticket), label and kitchen slip (wt-i38c).
        Warehousing,
        NoSettlementOrder,
        WholesaleConsumption,
        Reprint,
        Edit,
        KitchenDrivePrint,
        PrintFinanceTicket,
        PrintKitchenCollation,
        KitchenSerial,
    }
}
