/*
 * Builds two optional non-category nodes for the product selector, one captioned 临赏味期 and one
 * 超赏味期, each holding a list of product ids. Both public factories fetch the same id list from
 * ICateRepository through GetBestBeforeProductUids. They pass it to an internal overload that
 * returns null for a null or empty list, so callers must skip a null node. The 超赏味期 node derives
 * from the 临赏味期 node and differs only in its caption and in IsAfter being true.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Repositories;
using PeltaLin.ProductModule;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// 临赏味期category
    /// </summary>
    public class ProductBatchBestBeforeNodeViewModel : CategoryNodeViewModel
    {
        public ProductBatchBestBeforeNodeViewModel(CategoryProductSelectorViewModel parentViewModel) : base("Key_临赏味期".Localize("Full", "临赏味期"), parentViewModel) { }

        /// <summary>
        /// Lets the derived 超赏味期 node pass its own caption, while the public constructor fixes the
        /// 临赏味期 caption.
        /// </summary>
        protected ProductBatchBestBeforeNodeViewModel(string displayText, CategoryProductSelectorViewModel parentViewModel) : base(displayText, parentViewModel) { }

        /// <summary>
        /// Overrides the base to report false, so the node is flagged as not being a real category
        /// while it carries ProductUids.
        /// </summary>
        public override bool IsCategory
        {
            get { return false; }
        }

        /// <summary>
        /// Set to true only by the ProductBatchBestAfterNodeViewModel constructor; it stays false
        /// on a plain 临赏味期 node.
        /// </summary>
        public bool IsAfter { get; set; }

        public IEnumerable<long> ProductUids { get; set; }

        /// <summary>
        /// A null repository result is replaced by an empty list, so the overloads below only ever
        /// receive a list.
        /// </summary>
        internal static List<long> GetBestBeforeProductUids()
        {
            var cateRepository = ObjectsContainer.GetObject<ICateRepository>(false);
            return (cateRepository.GetBestBeforeProductUids() ?? new List<long>()).ToList();
        }

        /// <summary>
        /// 获取临赏味期Category
        /// </summary>
        /// <param name="parentViewModel"></param>
        /// <returns></returns>
        public static ProductBatchBestBeforeNodeViewModel GetProductBatchBestBeforeNodeViewModelCategory(CategoryProductSelectorViewModel parentViewModel)
        {
            return GetProductBatchBestBeforeNodeViewModelCategory(parentViewModel, GetBestBeforeProductUids());
        }

        internal static ProductBatchBestBeforeNodeViewModel GetProductBatchBestBeforeNodeViewModelCategory(CategoryProductSelectorViewModel parentViewModel, IEnumerable<long> productUids)
        {
            // The ids are copied once so the emptiness check and ProductUids use the same
            // snapshot; e.g. an empty repository result gives Count 0 and the method returns null
            // instead of an empty node.
            var productList = productUids?.ToList();
            if (productList != null && productList.Count > 0)
            {
                return new ProductBatchBestBeforeNodeViewModel(parentViewModel)
                {
                    ProductUids = productList
                };
            }
            return null;
        }
    }

    /// <summary>
    /// 超赏味期category
    /// </summary>
    public class ProductBatchBestAfterNodeViewModel : ProductBatchBestBeforeNodeViewModel
    {
        public ProductBatchBestAfterNodeViewModel(CategoryProductSelectorViewModel parentViewModel) : base("Key_超赏味期".Localize("Full", "超赏味期"), parentViewModel)
        {
            // Apart from the caption, IsAfter is the only state that tells this node apart from
            // its base.
            IsAfter = true;
        }

        /// <summary>
        /// 获取超赏味期Category
        /// </summary>
        /// <param name="parentViewModel"></param>
        /// <returns></returns>
        public static ProductBatchBestAfterNodeViewModel GetProductBatchBestAfterNodeViewModelCategory(CategoryProductSelectorViewModel parentViewModel)
        {
            // Uses the same id list as the 临赏味期 node; only the node type, caption and IsAfter
            // differ.
            return GetProductBatchBestAfterNodeViewModelCategory(parentViewModel, GetBestBeforeProductUids());
        }

        internal static ProductBatchBestAfterNodeViewModel GetProductBatchBestAfterNodeViewModelCategory(CategoryProductSelectorViewModel parentViewModel, IEnumerable<long> productUids)
        {
            var productList = productUids?.ToList();
            if (productList != null && productList.Count > 0)
            {
                return new ProductBatchBestAfterNodeViewModel(parentViewModel)
                {
                    ProductUids = productList
                };
            }
            return null;
        }
    }
}
