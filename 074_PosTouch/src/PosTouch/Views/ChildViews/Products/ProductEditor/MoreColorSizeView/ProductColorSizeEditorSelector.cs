/*
 * Sizes the panel for color and size editors stacked one per 40-pixel row at the parent's width,
 * and creates a new text box editor view for every item.
 */
namespace PosTouch.Views.ChildViews.Products.ProductEditor.MoreColorSizeView
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;


    public class ProductColorSizeEditorSelector : IWinFormDataTemplateSelector
    {
        public System.Drawing.Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel,
            Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            int itemCount = viewModel.Count();

            int itemPanelParentHeight = itemCount*40;

            // For example, 5 items need 200 pixels, but a 300-pixel parent keeps 300.
            if (itemPanelParentHeight < parentCurrentSize.Height)
            {
                itemPanelParentHeight = parentCurrentSize.Height;
            }

            var itemPanelParentSize = new Size(parentCurrentSize.Width, itemPanelParentHeight);


            return itemPanelParentSize;
        }

        public IView GetView(object viewModel)
        {
            // The view model argument is ignored, so every call returns a new editor.
            var resultView = new ColorAndSizeEditorTextBoxView();
            return resultView;
        }
    }
}
