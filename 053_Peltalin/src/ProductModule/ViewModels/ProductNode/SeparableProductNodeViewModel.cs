/*
 * Handles a tap on a separable product tile. When stock is tracked and the item is sold out, it
 * shows an alert. Otherwise it reloads the product and passes it, tagged with SeparateUid, to the
 * ProductHandler.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.ProductModule.ViewModels.ProductNode
{
    public class SeparableProductNodeViewModel : ProductNodeViewModel
    {
        public SeparableProductNodeViewModel(Product product, ProductSelector productSelector)
            : base(product, productSelector)
        {
        }

        /// <summary>
        /// Copied into SeparableUId of the selection result. Nothing in this class sets it, so
        /// whoever creates the node must assign it.
        /// </summary>
        public long SeparateUid { get; set; }

        protected override void OnProductInfoClick(object state)
        {
            if (RequestProductStock && IsSaleOut)
            {
                var messageController = InstanceFactory.Current.GetInstance<IMessageController>();
                messageController.Alert(string.Format("商品【{0}】已售罄！".Localize(), this.ProductName));
            }
            else
            {
                if (product != null)
                {
                    IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                    // Replaces the held product with the repository's record for the same uId
                    // before it is handed on.
                    product = productRepository.GetProductByUId(product.uId);
                }

                if (ProductHandler != null)
                {
                    var result = new SeparableProductSelectedResult
                    {
                        NodeType = "Product",
                        Products = new Product[] { product },
                        SeparableUId = SeparateUid
                    };
                    ProductHandler.OnSelected(this.FunctionEntry, ProductSelectorEntry.None, result);
                }
            }
        }
    }
}
