/*
 * Lists the kinds of pushed messages, each tagged with attributes: a one-argument EnumDescription
 * caption, EnumDescription entries keyed "Icon" and "Style", and a NoticeDefault pair. Values run
 * from 1 to 20 without gaps and there is no zero member, so default(MessageNoticeType) is not a
 * named kind. All twenty members share the same Style key, and the second NoticeDefault argument
 * is true for every one. The first argument is false only for Phonicubox, ChargeOrder,
 * PeltaLinNotice, MingDangCanPan, HostConnectState and ServiceBell.
 */
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    //消息推送枚举
    public enum MessageNoticeType
    {
        /// <summary>
        /// Every member but Phonicubox follows this attribute order: the caption, then the Icon
        /// entry, then the Style entry, then NoticeDefault.
        /// </summary>
        [EnumDescription("库存预警"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        InventoryWarning = 1,

        [EnumDescription("货流通知"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        ProductTransfer = 2,

        [EnumDescription("网络订单"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        WebOrder = 3,

        [EnumDescription("自助订单"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        SelfServiceOrder = 4,


        [EnumDescription("调价单"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        ProductPriceSchedule = 5,

        [EnumDescription("预约"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        Appointment = 6,

        /// <summary>
        /// Phonicubox carries only the Icon and Style entries; it is the one member without a
        /// one-argument caption.
        /// </summary>
        [EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(false, true)]  //默认推送不常显
        Phonicubox = 7,

        [EnumDescription("裱花间通知"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        CrossStorePrint = 8,

        [EnumDescription("挂账"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(false, true)]  //默认推送不常显
        ChargeOrder = 9,

        [EnumDescription("云享通知"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(false, true)]  //默认推送不常显
        PeltaLinNotice = 10,

        [EnumDescription("订货提醒"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        ProductRequest = 11,

        [EnumDescription("打印消息"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        PrintMessage = 12,

        [EnumDescription("明档餐盘"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(false, true)]  //默认推送不常显
        MingDangCanPan = 13,

        [EnumDescription("主分机连接状态"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(false, true)]  //默认推送不常显
        HostConnectState = 14,

        /// <summary>
        /// ServiceBell is the only member whose Icon entry is not warning_f48; it uses
        /// servicebell_f24 instead.
        /// </summary>
        [EnumDescription("服务呼叫"), EnumDescription("servicebell_f24", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(false, true)] //默认推送不常显
        ServiceBell = 15,

        //生产制作
        [EnumDescription("生产制作"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        SemiFinishedProduct = 16,

        /// <summary>
        /// Host shares its name with NoticeIconType.Host, but its value is 17 while that enum's
        /// Host is 18, so casting one to the other by value does not map Host to Host.
        /// </summary>
        [EnumDescription("主机通知"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        Host = 17,

        /// <summary>
        /// 取酒提醒
        /// </summary>
        [EnumDescription("顾客自助取酒提醒"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        TakeOutRemind = 18,

        [EnumDescription("接收新外卖单"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        ReceiveNewTakeOrder = 19,

        /// <summary>
        /// DayEnd, at 20, is the highest value; a kind added after it with no explicit value would
        /// take 21.
        /// </summary>
        [EnumDescription("日结"), EnumDescription("warning_f48", "Icon"), EnumDescription("Theme.NotificationView.Warning.Style1", "Style"),
         NoticeDefault(true, true)]
        DayEnd = 20,
    }

}
