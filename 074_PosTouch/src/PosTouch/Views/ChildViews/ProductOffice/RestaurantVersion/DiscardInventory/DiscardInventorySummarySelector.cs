/*
 * Supplies the sizing and row view for the discard summary list: every item gets the same detail
 * view, and the container height grows by 50 pixels per item but never falls below the given
 * height.
 */
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    public class DiscardInventorySummarySelector : IWinFormDataTemplateSelector
    {
        public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size size) where TItemViewModel : IEnableItemsBinding
        {
            var count = viewModel.Count();
            var y = count * 50;
            // For example, 3 items need 150; with a 400 tall area the height stays 400.
            if (y < size.Height)
            {
                y = size.Height;
            }
            return new Size(size.Width, y);
        }

        public IView GetView(object viewModel)
        {
            return new DiscardInventorySummaryItemDetailView();
        }
    }
}
