/*
 * Loads a page of ProductRapiCashier records and turns each into a node view model, either for a
 * promotion combo group or for a product with its pass-product promotion. It gathers the product
 * and group uids from the page, loads the matching rows in batches, then walks the records in
 * their page order and matches each by uid. Records whose target is not found are skipped.
 * LoadSaleProduct chooses between the sale or enabled lists and the full lists. The editor
 * subclass turns LoadSaleProduct off and overrides the two factory methods so nodes are built as
 * editor nodes bound to an editor view model.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Repositories;
using PeltaLin.ProductModule.ViewModels.PeggingProductSelector;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Linq;

namespace PeltaLin.ProductModule
{
    public class PeggingProductDataProvider : IPeggingProductDataProvider
    {
        /// <summary>
        /// True by default, so products come from GetSalePoductListByUids and groups from
        /// GetEnablePromotionComboGroups.
        /// </summary>
        public bool LoadSaleProduct { get; set; } = true;
        public virtual IEnumerable<NodeViewModel> GetProducts(PeggingProductSelector productSelector, int pageNum, int pageSize, out int recordCount)
        {
            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var repository = InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>();
                // recordCount is the repository's total, not the number of nodes returned, because
                // unmatched records are dropped below.
                var records = repository.Get(pageNum, pageSize, out recordCount);

                // A uid of zero means the record has no such reference; a record with both uids
                // set is listed in both queries but handled as a group in the loop.
                var productUids = records.Where(o => o.ProductUId != 0).Select(o => o.ProductUId).ToList();
                var groupUids = records.Where(o => o.PromotionComboGroupUId != 0).Select(o => o.PromotionComboGroupUId).ToList();

                IEnumerable<Product> products = null;
                IEnumerable<PassProductPromotion> passProductPromotions = null;
                // With no uids the queries are skipped and the collections stay null, which the
                // loop checks for.
                if (productUids.Any())
                {
                    var ppr = InstanceFactory.Current.GetInstance<IProductRepository>();
                    if (LoadSaleProduct)
                    {
                        products = ppr.GetSalePoductListByUids(productUids);
                    }
                    else
                    {
                        products = ppr.GetPoductListByUids(productUids);
                    }
                    passProductPromotions = ppr.GetPassProductPromotionByProductUids(productUids);
                }

                IEnumerable<PromotionComboGroup> promotionComboGroups = null;
                if (groupUids.Any())
                {
                    var pr = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();
                    if (LoadSaleProduct)
                    {
                        promotionComboGroups = pr.GetEnablePromotionComboGroups(groupUids);   
                    }
                    else
                    {
                        promotionComboGroups = pr.GetPromotionComboGroups(groupUids);
                    }
                }

                var peggingNodeViewModels = new List<NodeViewModel>();
                foreach (var record in records)
                {
                    // The group uid takes precedence: a record with a nonzero group uid never
                    // falls through to the product branch.
                    if (record.PromotionComboGroupUId != 0)
                    {
                        if (promotionComboGroups != null && promotionComboGroups.Any())
                        {
                            // Linear search per record; if several groups share a uid, the first
                            // one found is used.
                            var pcg = promotionComboGroups.FirstOrDefault(o => o.uid == record.PromotionComboGroupUId);
                            if (pcg != null)
                            {
                                var ppENVM = CreatePeggingProductEditorNodeViewModel(record, pcg, productSelector);
                                peggingNodeViewModels.Add(ppENVM);
                            }
                        }
                    }
                    else
                    {
                        if (products != null && products.Any())
                        {
                            var p = products.FirstOrDefault(o => o.uId == record.ProductUId);
                            if (p != null)
                            {
                                // The pass-product promotion is optional; null is passed on when
                                // none matches or none were loaded.
                                var pp = passProductPromotions?.FirstOrDefault(o=>o.productUid==record.ProductUId);

                                var ppENVM = CreatePeggingProductEditorNodeViewModel(record, pp, p, productSelector);
                                peggingNodeViewModels.Add(ppENVM);
                            }
                        }
                    }
                }
                return peggingNodeViewModels;
            }
        }

        /// <summary>
        /// Virtual so the editor subclass can build editor node types while reusing the loading and
        /// matching logic.
        /// </summary>
        protected virtual ViewModels.PeggingProductSelector.PeggingPromotionComboGroupNodeViewModel CreatePeggingProductEditorNodeViewModel(ProductRapiCashier record, PromotionComboGroup group, ProductSelector productSelector)
        {
            return new ViewModels.PeggingProductSelector.PeggingPromotionComboGroupNodeViewModel(record, group, productSelector);
        }

        protected virtual ViewModels.PeggingProductSelector.PeggingProductNodeViewModel CreatePeggingProductEditorNodeViewModel(ProductRapiCashier record, Domain.Objects.PassProductPromotion passProductPromotion, Product p, ProductSelector productSelector)
        {
            return new ViewModels.PeggingProductSelector.PeggingProductNodeViewModel(record, passProductPromotion,p, productSelector);
        }
    }

    /// <summary>
    /// Loads every linked product and group, not only sale or enabled ones, and wraps each in an
    /// editor node tied to the editor view model.
    /// </summary>
    public class PeggingProductEditorDataProvider : PeggingProductDataProvider
    {
        private PeggingProductEditorViewModel _peggingProductEditorViewModel;
        public PeggingProductEditorDataProvider(PeggingProductEditorViewModel peggingProductEditorViewModel)
        {
            LoadSaleProduct = false;
            _peggingProductEditorViewModel = peggingProductEditorViewModel;
            // Runs UpdateRangeSort once per construction, before any page is loaded.
            InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>().UpdateRangeSort();
        }

        int sort = 0;
        public override IEnumerable<NodeViewModel> GetProducts(PeggingProductSelector productSelector, int pageNum, int pageSize, out int recordCount)
        {
            // The counter is reset to zero at the start of every page load.
            sort=0;
            return base.GetProducts(productSelector, pageNum, pageSize, out recordCount);
        }

        protected override ViewModels.PeggingProductSelector.PeggingPromotionComboGroupNodeViewModel CreatePeggingProductEditorNodeViewModel(ProductRapiCashier record, PromotionComboGroup group, ProductSelector productSelector)
        {
            return new ViewModels.PeggingProductSelector.PeggingPromotionComboGroupEditorNodeViewModel(_peggingProductEditorViewModel, record, group, productSelector);
        }

        protected override ViewModels.PeggingProductSelector.PeggingProductNodeViewModel CreatePeggingProductEditorNodeViewModel(ProductRapiCashier record, Domain.Objects.PassProductPromotion passProductPromotion, Product p, ProductSelector productSelector)
        {
            return new ViewModels.PeggingProductSelector.PeggingProductEditorNodeViewModel(_peggingProductEditorViewModel, record, passProductPromotion, p, productSelector);
        }
    }
}
