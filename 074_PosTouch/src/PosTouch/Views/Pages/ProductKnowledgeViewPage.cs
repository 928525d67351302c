/*
 * Displays product knowledge for an AIProductImageGroup, which serves as the page's view model, in
 * a 900×450 normal-state form; RenderPageView wraps a new ProductKnowledgeView in an
 * ElementHostView on each call.
 */
using System.Windows;
using PeltaLin.UIKit;
using System.Windows.Forms.Integration;
using PosTouch.Views.ChildViews.AI.ProductRecognition;
using PosTouch.ViewModels.AI;

namespace PosTouch.Views.Pages
{
    internal class ProductKnowledgeViewPage : BaseWinFormPage<ElementHostView>
    {
        public ProductKnowledgeViewPage(AIProductImageGroup viewmodel) :base(true)
        {
            this.FormSize = new System.Drawing.Size(900, 450);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = viewmodel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new ProductKnowledgeView());
        }
    }
}
