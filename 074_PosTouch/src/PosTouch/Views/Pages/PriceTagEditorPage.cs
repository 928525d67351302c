/*
 * Presents the price tag print editor in a 1024x768 Windows Forms page using a PriceTagViewModel
 * the caller supplies.
 */
using System.Drawing;
using System.Windows.Forms;
using PosTouch.Views.ChildViews.Print.Label;
using PosTouch.ViewModels.Print.Label;

namespace PosTouch.Views.Pages
{
    class PriceTagEditorPage : BaseWinFormPage<PriceTagView>
    {
        public PriceTagEditorPage(PriceTagViewModel priceTagViewModel) : base(true)
        {
            FormSize = new Size(1024, 768);
            WindowState = FormWindowState.Normal;
            PageViewModel = priceTagViewModel;
        }

        /// <summary>
        /// Each call yields a new PriceTagView.
        /// </summary>
        public override PriceTagView RenderPageView()
        {
            return new PriceTagView();
        }
    }
}
