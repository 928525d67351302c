namespace PosTouch.ViewModels.Appointment.ChineseFood
{
    /// <summary>
    /// The table bookings screen of the Chinese restaurant edition (AppointmentView, AppointmentView_Small,
    /// ChineseFoodAppointmentPage); its views and the business-time items (BusinessTimeViewModel) use no member of it.
    /// </summary>
    public partial class AppointmentViewModel : BaseWinFormViewModel<AppointmentViewModel>
    {
    }
}
