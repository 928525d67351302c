/*
 * Sizes the promotion lead dialog to fit the matching rule items the view model expects, then
 * hosts PromotionLeadView in an ElementHostView at a fixed width of 458.
 */
using System.Windows;
using PeltaLin.UIKit;
using System.Windows.Forms.Integration;
using PosTouch.ViewModels.PromotionLead;
using PosTouch.Views.ChildViews.PromotionLeadPage;

namespace PosTouch.Views.Pages
{
    internal class PromotionLeadPage : BaseWinFormPage<ElementHostView>
    {
        public PromotionLeadPage(PromotionLeadViewModel model)
            : base(true)
        {
            // Height is 140 plus 56 per expected item, capped at 580: a null or empty list leaves
            // 140, three items give 308, and eight would give 588, which is clamped to 580.
            int formHeight = 140;
            if (model.ExpectedMatchingRuleItems != null && model.ExpectedMatchingRuleItems.Count > 0)
                formHeight += model.ExpectedMatchingRuleItems.Count * 56;
            if (formHeight > 580)
                formHeight = 580;
            FormSize = new System.Drawing.Size(458, formHeight);
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PromotionLeadView());
        }
    }
}
