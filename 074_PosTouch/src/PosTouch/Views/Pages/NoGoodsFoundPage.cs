/*
 * Sets up a small page in a normal window state that takes the given view model and renders a
 * NoGoodsFoundView inside an ElementHostView.
 */
using System.Windows.Controls;
using PosTouch.ViewModels;
using System.Windows.Forms;
using System.Drawing;
using PosTouch.ViewModels.AddInventory;

namespace PosTouch.Views.Pages
{
    class NoGoodsFoundPage : BaseWinFormPage<ElementHostView>
    {
        public NoGoodsFoundPage(NoGoodsFoundViewModel model) : base(true)
        {
            FormSize = new Size(360, 248);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call builds a new view, and nothing here keeps the earlier one.
            return new ElementHostView(new NoGoodsFoundView());
        }
    }
}
