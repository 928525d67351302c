/*
 * Names the icon kinds for notices. The members from SocketOrderNotice onward have no explicit
 * value, so each one takes the previous value plus one: SocketOrderNotice is 7 and Host ends at
 * 18.
 */
namespace PeltaLin.Domain.Objects
{
    public enum NoticeIconType
    {
        NetworkAnomaly = 1,
        NetworkDisconnected = 2,
        Warning = 3,
        Notice = 4,
        ArrivalNotice = 5,
        SelfServiceOrderNotice = 6,
        /// <summary>
        /// Inserting a member above this line would shift every implicit value below it.
        /// </summary>
        SocketOrderNotice,
        CrossStoreKitchenDisplayNotice,//裱花间
        PhonicNotice,//声播
        CourseNotice,//通
        PetReminder,
        ProductPriceScheduleNotice,//商品调价提醒
        AppointmentReminder,//预约提醒
        AppointmentCancelReminder,//预约取消提醒
        ServiceBell,//服务呼叫提醒
        SemiFinishedRemind,//生产制作
        SemiFinishedOverdueRemind,//生产制作
        Host,//主机通知
    }
}
