/*
 * Page for adding an appointment, whose size and view both follow the shared page size mode. Large
 * gives a 1366 by 768 form with AddAppointmentView; any other mode gives a 1024 by 768 form with
 * AddAppointmentView_Small.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.Appointment.ChineseFood;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.Appointment.ChineseFood;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 中餐添加预定界面
    /// </summary>
    class ChineseFoodAddAppointmentPage : BaseWinFormPage<ElementHostView>
    {
        public ChineseFoodAddAppointmentPage(AddAppointmentViewModel model)
            : base(true)
        {
            var width = BaseFormSetting.PageSizeMode == PageSizeMode.Large ? 1366 : 1024;
            FormSize = new System.Drawing.Size(width, 768);
            // The window state comes from the shared form settings rather than being fixed to
            // normal.
            WindowState = BaseFormSetting.WindowState;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            if (BaseFormSetting.PageSizeMode == PageSizeMode.Large)
            {
                return new ElementHostView(new AddAppointmentView());
            }
            return new ElementHostView(new AddAppointmentView_Small());
        }
    }
}
