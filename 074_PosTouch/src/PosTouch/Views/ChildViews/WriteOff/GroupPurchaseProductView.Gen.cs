/*
 * Binds one product row. ViewBinding takes a GroupPurchaseItemViewModel and unwraps it. Only when
 * the wrapper's inner ViewModel is a GroupPurchaseProductViewModel does it tie the name label, the
 * quantity label and the pContent flow panel to that inner model.
 */
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.WriteOff;
namespace PosTouch.Views.ChildViews.WriteOff
{
    public partial class GroupPurchaseProductView : MetroPanel, IWinFormView
    {
        public IWinFormPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is GroupPurchaseItemViewModel)
            {
                GroupPurchaseItemViewModel item = viewModel as GroupPurchaseItemViewModel;
                // The row gets the wrapper, not the product model. A wrapper holding a remark
                // model fails this check and binds nothing.
                if(item.ViewModel!= null && item.ViewModel is GroupPurchaseProductViewModel)
                {
                    GroupPurchaseProductViewModel viewModelT = item.ViewModel as GroupPurchaseProductViewModel;
                    /* Start */
                    this.CreateBinding(lblName, nameof(Text), viewModelT, viewModelT.GetPropertyName(o => o.ProductName));
                    this.CreateBinding(lblQuantity, nameof(Text), viewModelT, viewModelT.GetPropertyName(o => o.Quantity));
                    // Each GroupItems entry becomes a child of pContent, with its control chosen
                    // by GuiderItemTemplateSelector.
                    this.CreateItemsBinding(pContent, viewModelT, o => o.GroupItems, new GuiderItemTemplateSelector(), true);
                    /* End */
                }
            }
        }
    }
}
