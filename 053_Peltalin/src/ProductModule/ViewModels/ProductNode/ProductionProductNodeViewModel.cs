/*
 * A product node for production products: it shows a usage label, a unit and a thumbnail, and
 * reports a selection through the node's product handler. A click on either the info area or the
 * image reloads the product from the repository and then sends a result carrying the production
 * uid.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PeltaLin.ProductModule.ViewModels.ProductNode
{
    public class ProductionProductNodeViewModel : ProductNodeViewModel
    {
        public ProductionProductNodeViewModel(ProductionProductSummary productionProduct, ProductSelector productSelector)
            : base(productionProduct.Product, productSelector)
        {
            ProductionUid = productionProduct.Uid;
            // Production type 0 is labelled standard usage; every other type is labelled custom
            // usage.
            Specifications = productionProduct.ProductionType == 0 ? "标准用量".Localize("PeltaLin.ProductModule") : "自定义用量".Localize("PeltaLin.ProductModule");
            UnitName = productionProduct.UnitName;
            ProductImagePath = productionProduct.Product.minPicPath;
        }

        public long ProductionUid { get; private set; }



        /// <summary>
        /// Replaces the base click behaviour completely; the only difference between the two clicks
        /// is the entry kind reported.
        /// </summary>
        protected override void OnProductInfoClick(object state)
        {
            SelectProductionProduct(ProductSelectorEntry.ProductInfo);
        }

        protected override void OnImageEntryClick(object state)
        {
            SelectProductionProduct(ProductSelectorEntry.Image);
        }


        /// <summary>
        /// 创建结果
        /// </summary>
        /// <param name="entry"></param>
        private void SelectProductionProduct(ProductSelectorEntry entry)
        {
            // Reloads the product by uid so the handler receives the repository's current record,
            // not the one captured when the node was built.
            if (product != null)
            {
                var productRepo = ObjectsContainer.GetObject<IProductRepository>();
                product = productRepo.GetProductByUId(product.uId);
            }

            // Nothing is reported when there is no handler or when the reload found no product.
            if (ProductHandler == null || product == null) return;
            // The result has the node type "Product", a one-element product array and this node's
            // production uid.
            ProductHandler.OnSelected(FunctionEntry, entry, new ProductionProductSelectedResult
            {
                NodeType = "Product",
                Products = new[] { product },
                ProductionUid = this.ProductionUid
            });
        }
    }
}
