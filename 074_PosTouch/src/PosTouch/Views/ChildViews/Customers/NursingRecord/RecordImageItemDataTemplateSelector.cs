/*
 * Maps each record image view model to a new RecordDataImageView for a WinForms item list, returns
 * null for any other object, and passes the parent's size through unchanged.
 */
using PosTouch.ViewModels.Customers;
using System.Collections.Generic;
using System.Drawing;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord
{
    public class RecordImageItemDataTemplateSelector : IWinFormDataTemplateSelector
    {
        /// <summary>
        /// The number of items never changes the container size.
        /// </summary>
        public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            return parentCurrentSize;
        }

        public IView GetView(object viewModel)
        {
            if (viewModel != null && viewModel is RecordImagesItemViewModel data)
            {
                return new RecordDataImageView();
            }
            return null;
        }
    }
}
