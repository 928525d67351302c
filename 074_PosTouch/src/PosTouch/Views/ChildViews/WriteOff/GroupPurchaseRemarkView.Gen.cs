/*
 * Binds one remark row. ViewBinding accepts a GroupPurchaseItemViewModel and ties lblRemark's Text
 * to Remark only when the inner ViewModel is a GroupPurchaseRemarkViewModel. For any other input
 * the localized placeholder text stays.
 */
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.WriteOff;
namespace PosTouch.Views.ChildViews.WriteOff
{
    public partial class GroupPurchaseRemarkView : MetroPanel, IWinFormView
    {
        public IWinFormPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is GroupPurchaseItemViewModel)
            {
                GroupPurchaseItemViewModel item = viewModel as GroupPurchaseItemViewModel;
                // A wrapper holding a product model reaches this check, fails it and leaves the
                // row unbound.
                if(item.ViewModel!= null && item.ViewModel is GroupPurchaseRemarkViewModel)
                {
                    GroupPurchaseRemarkViewModel viewModelT = item.ViewModel as GroupPurchaseRemarkViewModel;
                    /* Start */
                    this.CreateBinding(lblRemark, nameof(Text), viewModelT, viewModelT.GetPropertyName(o => o.Remark));
                    /* End */
                }
            }
        }
    }
}
