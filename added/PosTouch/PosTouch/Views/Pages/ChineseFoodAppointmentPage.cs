namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels.Appointment.ChineseFood;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.Appointment.ChineseFood;
    using System.Windows.Forms;

    /// <summary>
    /// 桌台预订界面: the Chinese restaurant's table bookings (AppointmentView) as a Windows Forms dialog
    /// page, opened from the table-conflict prompt (TableConflictViewModel.ShowAppointCommand). Held in
    /// no part; written like the family's other dialog pages (TableConflictPage, AreaSelectPage).
    /// </summary>
    class ChineseFoodAppointmentPage : BaseWinFormPage<ElementHostView>
    {
        public ChineseFoodAppointmentPage(AppointmentViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(1024, 768);
            WindowState = FormWindowState.Maximized;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new AppointmentView());
        }
    }
}
