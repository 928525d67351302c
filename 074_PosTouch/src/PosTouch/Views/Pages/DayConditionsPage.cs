/*
 * Shows day conditions for the daily cashier summaries in a 570x492 page kept in normal window
 * state, binding the caller's DayConditionsViewModel and creating a new DayConditionsView wrapper
 * on each render call.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.DailyCashiserSummariesPage.DayConditions;
using PosTouch.Views.ChildViews.DailyCashiserSummariesPage.DayConditions;

namespace PosTouch.Views.Pages
{
    internal class DayConditionsPage : BaseWinFormPage<ElementHostView>
    {
       
        public DayConditionsPage(DayConditionsViewModel model):base(true)
        {
            FormSize = new System.Drawing.Size(570, 492);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }


        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new DayConditionsView());
        }
    }
}
