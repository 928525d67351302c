/*
 * Hosts the stock search screen as a WinForms page. The constructor sets an 880×640 form and keeps
 * the view model. RenderPageView wraps a new WPF StockSearchView in an ElementHostView.
 */
using PosTouch.ViewModels.Stock;
using PeltaLin.UIKit.Controls;
using PosTouch.Views.ChildViews.Stock;
using System.Management;
using System.Windows.Forms;
using System.Drawing;
using PeltaLin.Domain;
using PosTouch.ViewModels;

namespace PosTouch.Views.Pages
{
    class StockSearchPage : BaseWinFormPage<ElementHostView>
    {
        public StockSearchPage(StockSearchViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(880, 640);
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new StockSearchView());
        }
    }
}
