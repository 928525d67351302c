/*
 * Sizes the panel for color items laid out in 150-pixel columns and 40-pixel rows at the parent's
 * width, and creates a new ColorItemButtonView on each GetView call.
 */
namespace PosTouch.Views.ChildViews.Products.ProductEditor.MoreColorSizeView
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    

    public class ColorItemTemplateSelector : IWinFormDataTemplateSelector
    {
        public System.Drawing.Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel,
            Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            int itemCount = viewModel.Count();
            int oneItemWidth = 150;
            int maxColumns = parentCurrentSize.Width / oneItemWidth;
            // A parent narrower than 150 pixels still gets one column, which also keeps the
            // division below from dividing by zero.
            if (maxColumns < 1)
            {
                maxColumns = 1;
            }
            // Rounds up so a partly filled last row counts: width 400 gives 2 columns, and 7 items
            // give 4 rows, or 160 pixels.
            decimal rowCountDecimal = System.Math.Ceiling(System.Convert.ToDecimal(itemCount)/System.Convert.ToDecimal(maxColumns));
            int rowCount = System.Convert.ToInt32(rowCountDecimal);
            
            int itemPanelParentHeight = rowCount*40;

            // The height never drops below the parent's, so a few items still fill it.
            if (itemPanelParentHeight < parentCurrentSize.Height)
            {
                itemPanelParentHeight = parentCurrentSize.Height;
            }

            var itemPanelParentSize = new Size(parentCurrentSize.Width, itemPanelParentHeight);


            return itemPanelParentSize;
        }

        public IView GetView(object viewModel)
        {
            var resultView = new ColorItemButtonView();
            return resultView;
        }
    }
}
