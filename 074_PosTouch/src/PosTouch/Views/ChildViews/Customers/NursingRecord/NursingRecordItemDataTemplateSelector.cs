/*
 * Chooses which WinForms view renders a nursing record item by switching on the item view model's
 * ViewType, and leaves the parent's size as given.
 */
using PosTouch.ViewModels.Customers;
using System.Collections.Generic;
using System.Drawing;

namespace PosTouch.Views.ChildViews.Customers.NursingRecord
{
    public class NursingRecordItemDataTemplateSelector : IWinFormDataTemplateSelector
    {
        public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            return parentCurrentSize;
        }

        public IView GetView(object viewModel)
        {

            if (viewModel != null && viewModel is RecordNursingItemViewModel data)
            {
                // Only ViewType 1 gets the host-setting view; every other value, including 0 and
                // negatives, falls through to the ordinary record view.
                if (data.ViewType == 1)
                {
                    return new GotoManageHostSettingView();
                }
                return new RecordNursingItemView();
            }
            return null;
        }
    }
}
