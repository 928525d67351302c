/*
 * WinForms page for appointment cancellation records that hosts AppointmentCancelRecordView at
 * 1024x768. The constructor links page and view model in both directions.
 */
using System.Drawing;
using PosTouch.ViewModels;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 取消预约
    /// </summary>
    internal class AppointmentCancelRecordPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Static, so a single value is shared by every instance for the whole process.
        /// </summary>
        public static bool HasOpen = false;
        public AppointmentCancelRecordPage(AppointmentCancelRecordViewModel model)
            : base(false)
        {
            FormSize = new Size(1024, 768);
            // Copies the shopping cart page's window state so the two appear alike; if there is no
            // current shopping cart page, Normal is used.
            WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Appointment.AppointmentForMotherAndBaby.AppointmentCancelRecordView());
        }
    }
}
