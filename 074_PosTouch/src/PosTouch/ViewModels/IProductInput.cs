/*
 * Callback contract for product pickers: selection, keyword changes, null-barcode picks, and the
 * active category selector entry.
 */
using PeltaLin.ProductModule;
namespace PosTouch.ViewModels
{
    public interface IProductInput
    {
        void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode);

        void OnSearchKeyChanged(string keyword);

        void OnNullBarcodeSelected();

        CategoryProductSelectorEntry GetEntry();
    }
}
