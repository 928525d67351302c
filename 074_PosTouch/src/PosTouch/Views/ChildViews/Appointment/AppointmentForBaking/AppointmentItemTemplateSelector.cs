/*
 * Picks the WinForms view for each entry in the baking appointment's left-hand list by checking
 * the view model that entry wraps, and returns the parent's size unchanged.
 */
using PosTouch.ViewModels.Appointment.AppointmentForBaking;
using System.Collections.Generic;

namespace PosTouch.Views.ChildViews.Appointment.AppointmentForBaking
{
    public class AppointmentItemTemplateSelector : IWinFormDataTemplateSelector, IDataTemplateSelector
    {
        public System.Drawing.Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, System.Drawing.Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding
        {
            var parentSize = parentCurrentSize;
            return parentSize;
        }

        public IView GetView(object viewModel)
        {
            IWinFormView itemView = null;
            var viewModelRoot = viewModel as AppointmentLeftProductItemViewModel;
            // An object that is not an AppointmentLeftProductItemViewModel, or one that wraps
            // neither known type, gets null, because the null-conditional access makes both type
            // checks false.
            if (viewModelRoot?.ViewModel is AppointmentProductItemsViewModel)
            {
                itemView = new AppointmentProductView();
            }
            else if(viewModelRoot?.ViewModel is AppointmentProductTotalViewModel)
            {
                itemView = new AppointmentDetailTotalAmountView();
            }
            return itemView;
        }
    }
}
