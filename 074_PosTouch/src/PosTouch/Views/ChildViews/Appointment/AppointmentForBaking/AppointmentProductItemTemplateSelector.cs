/*
 * Chooses between the attribute row view and the plain product row view, both from the apparel
 * appointment views, based on whether the product has attribute items; the parent size is returned
 * unchanged.
 */
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using System.Collections.Generic;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking
{
    public class AppointmentProductItemTemplateSelector : IWinFormDataTemplateSelector, IDataTemplateSelector
    {
        public System.Drawing.Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, System.Drawing.Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            var parentSize = parentCurrentSize;

            return parentSize;
        }

        public IView GetView(object viewModel)
        {
            IWinFormView itemView = null;
            var childrenViewModel = viewModel as AppointmentProductViewModel;

            // A null view model or a null or empty ProductAttributeItems makes this lifted
            // comparison false, so the plain item view is returned rather than null.
            if (childrenViewModel?.ProductAttributeItems?.Count > 0)
            {
                 itemView = new ChildViews.Appointment.AppointmentForApparel.AppointmentProductItemAttributeView();
            }
            else
            {
                 itemView = new ChildViews.Appointment.AppointmentForApparel.AppointmentProductItemView();
            }

            return itemView;
        }
    }
}
