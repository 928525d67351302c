using System.Linq;
using PeltaLin.Domain.Objects;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    /// <summary>
    /// The product selector's answer to the order's blank line (OrderEditorViewModel.NewItem is the
    /// selector's handler): the first product chosen is put on the line, one full bottle, and the
    /// line joins the order. The part's editor answers removal and search but holds no OnSelected.
    /// </summary>
    public partial class OrderItemEditorViewModel
    {
        public void OnSelected(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
            var selected = productSelected as ProductSelectedResult;
            var product = selected?.Products?.FirstOrDefault();
            if (product == null || orderViewModel == null)
            {
                return;
            }
            OnSelectProduct(product, 1m, 1m);
        }
    }
}
