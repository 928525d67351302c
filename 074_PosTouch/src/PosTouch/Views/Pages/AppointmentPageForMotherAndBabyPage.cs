/*
 * WinForms page hosting the mother-and-baby appointment view at 1024x768, built with base(true)
 * unlike the other pages shown. It copies the window state of the current shopping cart page, or
 * uses Normal when there is none. The constructor then links the AppointmentViewModel and the page
 * both ways.
 */
using System.Drawing;
using PosTouch.ViewModels;
using PosTouch.ViewModels.Appointment.AppointmentForMotherAndBaby;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    /// <summary>
    /// 月子现场版预约PAGE
    /// </summary>
    internal class AppointmentPageForMotherAndBabyPage : BaseWinFormPage<ElementHostView>
    {
        #region Constructors
        /// <summary>
        /// Static lock object and flag, so their values are shared by every instance rather than
        /// held per page.
        /// </summary>
        public static readonly object syncState = new object();
        public static bool HasOpen = false;
        public AppointmentPageForMotherAndBabyPage(AppointmentViewModel appointmentViewModel)
            :base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = ShoppingcartPage.Current?.WindowState ?? System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = appointmentViewModel;
            appointmentViewModel.CurrentPage = this;
        }
        #endregion
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new Views.ChildViews.Appointment.AppointmentForMotherAndBaby.AppointmentView());
        }
    }
}
