using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.AddInventory
{
    /// <summary>
    /// The unit rows of a product in the goods-received summary (AddInventorySummaryWithBatchItemView):
    /// each is an AddInventorySummaryWithBatchItemDetailView, 90 px high. Held in no part; written
    /// like the discard summary's DiscardInventorySummarySelector.
    /// </summary>
    public class AddInventorySummarySelector : IWinFormDataTemplateSelector
    {
        public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size size) where TItemViewModel : IEnableItemsBinding
        {
            var y = viewModel.Count() * 90;
            return new Size(size.Width, y < size.Height ? size.Height : y);
        }

        public IView GetView(object viewModel)
        {
            return new AddInventorySummaryWithBatchItemDetailView();
        }
    }
}
