using PeltaLin.ProductModule;
using PosTouch.Views;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The pass-product (次卡) category node of the till's selector on the leisure product area
    /// (074 Leisure ProductAreaDataTemplateSelector picks its header by the page size): the product
    /// module's pass-product node with the page it is shown on.
    /// </summary>
    public class PassProductNodeViewModel : PassProductCategoryNodeViewModel
    {
        public PassProductNodeViewModel(ProductCategorySelector productCategorySelector) : base(productCategorySelector)
        {
        }

        public IWinFormPage CurrentPage { get; set; }
    }
}
