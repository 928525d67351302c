using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// Base of a screen's product input (held in no part; the leisure board's Leisure_HairDresserProductInput
    /// derives from it): a pick, a search key or the no-barcode product do nothing unless the screen overrides them.
    /// </summary>
    public class DefaultProductInput : IProductInput
    {
        public virtual void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
        }

        public virtual void OnSearchKeyChanged(string keyword)
        {
        }

        public virtual void OnNullBarcodeSelected()
        {
        }

        public virtual CategoryProductSelectorEntry GetEntry()
        {
            return CategoryProductSelectorEntry.Default;
        }
    }
}
