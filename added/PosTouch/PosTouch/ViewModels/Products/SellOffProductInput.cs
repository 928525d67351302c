using PeltaLin.ProductModule;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The product input of the sell-off window's own product selector (held in no part; 074
    /// SellOffWindow sets it): a picked product joins the sell-off list.
    /// </summary>
    public class SellOffProductInput : IProductInput
    {
        public void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
            if (productNode?.Product == null) return;
            SellOffViewModel.Current().AddProduct(productNode.Product);
        }

        public void OnSearchKeyChanged(string keyword)
        {
        }

        public void OnNullBarcodeSelected()
        {
        }

        public CategoryProductSelectorEntry GetEntry()
        {
            return CategoryProductSelectorEntry.Default;
        }
    }
}
