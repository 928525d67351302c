/*
 * Numbered kinds of notice icon, from network states and warnings to order, price schedule and
 * appointment reminders.
 */
namespace PosTouch
{
    public enum NoticeIconType
    {
        NetworkAnomaly = 1,
        NetworkDisconnected = 2,
        Warning = 3,
        Notice = 4,
        ArrivalNotice = 5,
        SelfServiceOrderNotice = 6,
        SocketOrderNotice = 7,
        CrossStoreKitchenDisplayNotice = 8,
        PhonicNotice = 9,
        CourseNotice = 10,
        PetReminder = 11,
        ProductPriceScheduleNotice = 12,
        AppointmentReminder = 13,
        AppointmentCancelReminder = 14
    }
}
