/*
 * Chooses the view for the customer-detect area from the view model's search results. With no
 * results (null or an empty SearchResultStr) it returns the WinForms promotion banner. Otherwise
 * it returns the WPF result list wrapped in an ElementHostView. GetParentSize hands back the
 * parent's current size unchanged.
 */
using PosTouch.ViewModels;
using PosTouch.ViewModels.Customers;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.Customers
{
    public class CustomerDetectSearchTemplateSelector : IWinFormDataTemplateSelector
    {
        #region IWinFormDataTemplateSelector Members

        public System.Drawing.Size GetParentSize<TItemViewModel>(System.Collections.Generic.IEnumerable<TItemViewModel> viewModel, System.Drawing.Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            return parentCurrentSize;
        }

        public IView GetView(object viewModel)
        {
            // Any other view model type, and null, yields no view at all.
            if (viewModel == null || !(viewModel is CustomerDetectViewModel)) return null;
            CustomerDetectViewModel vm = viewModel as CustomerDetectViewModel;
            if (vm.SearchResultStr == null || vm.SearchResultStr.Count == 0)
            {
                return new CustomerSearchPromotionView();// wf类型

            }
            else
            {
                return new ElementHostView(new CustomerSearchResultViewForWPF());
            }
        }

        #endregion
    }
}
