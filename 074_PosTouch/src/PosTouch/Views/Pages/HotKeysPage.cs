/*
 * Shows hot keys in a 560x600 normal-state page bound to the supplied HotKeysViewModel, returning
 * a fresh HotKeysView wrapper per render.
 */
using System.Windows.Forms;
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.HotKeys;

namespace PosTouch.Views.Pages
{
    internal class HotKeysPage:BaseWinFormPage<ElementHostView>
    {
        public HotKeysPage(HotKeysViewModel hotKeysViewModel ) : base(true)
        {
            FormSize = new System.Drawing.Size(560, 600);
            WindowState = FormWindowState.Normal;
            PageViewModel = hotKeysViewModel;
            // Turns on CustomBackRender, matching the batch details page.
            CustomBackRender = true; 
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new HotKeysView());
        }

       
    }
}
