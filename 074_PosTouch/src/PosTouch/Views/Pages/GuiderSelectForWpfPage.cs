/*
 * Opens multi-selection of guiders for a ticket item in a 360x520 page; like the date page, it
 * passes false to the base constructor and sets model.CurrentPage to itself, giving the view model
 * a reference back.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.TicketViewModels;
using PosTouch.Views.ChildViews.Guiders.GuiderSelector;

namespace PosTouch.Views.Pages
{
    class GuiderSelectForWpfPage : BaseWinFormPage<ElementHostView>
    {
        public GuiderSelectForWpfPage(TicketItemGuiderMultiSelectViewModel model) : base(false)
        {
            FormSize = new System.Drawing.Size(360, 520);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new GuiderSelectForWpf());
        }
    }
}
