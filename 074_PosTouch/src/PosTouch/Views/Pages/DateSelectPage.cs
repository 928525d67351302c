/*
 * Opens date selection at 694x418 in normal state; it passes false to the base constructor, unlike
 * most pages here, and stores itself in model.CurrentPage so the view model holds a reference to
 * its page.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Baby;
using PosTouch.Views.ChildViews.Baby;

namespace PosTouch.Views.Pages
{
    class DateSelectPage : BaseWinFormPage<ElementHostView>
    {
        public DateSelectPage(DateSelectViewModel model) : base(false)
        {
            FormSize = new System.Drawing.Size(694, 418);
            WindowState = FormWindowState.Normal;
            PageViewModel = model;
            model.CurrentPage = this;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new DateSelectView());
        }
    }
}
