/*
 * Opens the back-office shortcut page at 400x240 in normal state; unlike most pages here, it
 * builds its own BackOfficeShortcutViewModel with no arguments, so callers pass nothing in.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Account;

namespace PosTouch.Views.Pages
{
    class BackOfficeShortcutPage : BaseWinFormPage<ElementHostView>
    {
        public BackOfficeShortcutPage() : base(true)
        {
            FormSize = new System.Drawing.Size(400, 240);
            WindowState = FormWindowState.Normal;
            PageViewModel = new BackOfficeShortcutViewModel();
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new BackOfficeShortcutView());
        }
    }
}
