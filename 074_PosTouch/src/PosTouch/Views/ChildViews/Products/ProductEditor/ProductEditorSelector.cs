/*
 * Builds the editor view for a product view model: a catering or pet layout by the model's editor
 * kind, otherwise the fresh layout.
 */
using PeltaLin.Domain.Objects;
using PosTouch.Views.ChildViews.Products.ProductEditor.ProductEditorCateringView;
using PosTouch.ViewModels.Products.ProductEditor;
using System.Collections.Generic;
using System.Drawing;

namespace PosTouch.Views.ChildViews.Products.ProductEditor
{
    public class ProductEditorSelector : IWinFormDataTemplateSelector
    {
        /// <summary>
        /// The parent keeps its current size whatever the items are.
        /// </summary>
        public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            return parentCurrentSize;
        }

        public IView GetView(object viewModel)
        {
            // Any other model type, or null, gives null here and falls through to the fresh view.
            var viewM = viewModel as ProductEditorForFreshViewModel;

            if (viewM != null && viewM.ProductEditorViewEnum == ProductEditorViewEnum.Catering)
            {
                return new ProductEditorCateringExpandView();
            }

            if (viewM != null && viewM.ProductEditorViewEnum == ProductEditorViewEnum.Pet)
            {
                return new ProductEditorPetExpandView();
            }

            // Each call creates a new view instance.
            return new ProductEditorFreshExpandView();
        }
    }
}
