/*
 * Adapts product-selection events to DishTableSearchViewModel. A selected node becomes the only
 * highlighted node in its category selector's product and search lists, and its product is then
 * passed to SelectProduct. Search-key changes and null-barcode selections are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    /// <summary>表格商品输入把 Scan 归一化事件适配到当前筛选表格的新数据模型。</summary>
    public partial class DishTableSearchProductInput : IProductInput
    {
        private readonly DishTableSearchViewModel viewModel;

        public DishTableSearchProductInput(DishTableSearchViewModel viewModel)
        {
            this.viewModel = viewModel;
        }

        public void OnSelected(ProductSelectEntry entry, ProductNodeViewModel productNode)
        {
            // A null node is ignored entirely.
            if (productNode == null) return;
            SetSelectedProductNode(productNode);
            viewModel.SelectProduct(productNode.Product);
        }

        public void OnSearchKeyChanged(string keyword) { }

        public void OnNullBarcodeSelected() { }

        /// <summary>
        /// Clears IsSelect on every node in both lists before marking the new one. If the node's
        /// Selector is not a CategoryProductSelectorViewModel, nothing is cleared and only this
        /// node is marked.
        /// </summary>
        private static void SetSelectedProductNode(ProductNodeViewModel productNode)
        {
            var selector = productNode.Selector as CategoryProductSelectorViewModel;
            if (selector != null)
            {
                ClearSelected(selector.Products?.Items?.OfType<ProductNodeViewModel>());
                ClearSelected(selector.SearchProducts?.Items?.OfType<ProductNodeViewModel>());
            }

            productNode.IsSelect = true;
        }

        private static void ClearSelected(IEnumerable<ProductNodeViewModel> productNodes)
        {
            if (productNodes == null) return;
            foreach (var node in productNodes
                .Where(o => o != null && o.IsSelect)
                .ToList())
            {
                node.IsSelect = false;
            }
        }
    }
}
