/*
 * Chooses a new WinForms view for a group-purchase list item from the type of view model it wraps,
 * and keeps the parent size unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using PosTouch.ViewModels.WriteOff;

namespace PosTouch.Views.ChildViews.WriteOff {
  public class GroupPurchaseItemTemplateSelector : IWinFormDataTemplateSelector {
    /// <summary>
    /// Ignores the items, so the parent is never resized.
    /// </summary>
    public Size GetParentSize<TItemViewModel>(IEnumerable<TItemViewModel> viewModel, Size parentCurrentSize) where TItemViewModel : IEnableItemsBinding {
      return parentCurrentSize;
    }
    public IView GetView(object viewModel) {
      IWinFormView view = null;
      // Tests the inner ViewModel for detail, then remark, then product.
      if (viewModel is GroupPurchaseItemViewModel item && item.ViewModel is GroupPurchaseDetailViewModel) {
        view = new GroupPurchaseDetailView();
      } else if (viewModel is GroupPurchaseItemViewModel item1 && item1.ViewModel is GroupPurchaseRemarkViewModel) {
        view = new GroupPurchaseRemarkView();
      } else if (viewModel is GroupPurchaseItemViewModel item2 && item2.ViewModel is GroupPurchaseProductViewModel) {
        view = new GroupPurchaseProductView();
      }
      // Null for anything else.
      return view;
    }
  }
}
