/*
 * Supplies search results for the pegging product editor. It reuses the base search and builds
 * editor-specific nodes through the two factory overrides. It then fetches ProductRapiCashier
 * records for the page's products and combo groups, plus pass promotions for its products, and
 * attaches each record to the node it matches. The base search and these lookups all run inside
 * one DBThreadConnection scope on the main database.
 */
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.ProductModule.ViewModels.PeggingProductSelector;

namespace PeltaLin.ProductModule.Models.PeggingProductEditor
{
    internal class PeggingProductEditorSearchProductDataProvider : SearchProductDataProvider
    {
        private PeggingProductEditorViewModel _peggingProductEditorViewModel;

        /// <summary>
        /// Passes null to the base constructor and sets SearchPromotionComboEnabled, so the results
        /// this provider handles can include combo group nodes as well as product nodes.
        /// </summary>
        public PeggingProductEditorSearchProductDataProvider(PeggingProductEditorViewModel peggingProductEditorViewModel)
            : base(null)
        {
            _peggingProductEditorViewModel = peggingProductEditorViewModel;
            SearchPromotionComboEnabled = true;
        }

        public override IEnumerable<NodeViewModel> GetProducts(SearchProductSelector searchProductSelector, int pageNum, int pageSize, out int recordCount)
        {
            // The base search and both repository lookups run inside this scope, which is disposed
            // before the method returns.
            using (DBThreadConnection.GetThreadConnection(Databases.Main, 1000))
            {
                IEnumerable<NodeViewModel> products = base.GetProducts(
                                            searchProductSelector,
                                            pageNum, pageSize,
                                            out recordCount);

                // peggingProductUids collects product uids and combo group uids for the
                // rapi-cashier lookup, while productUids holds only product uids for the promotion
                // lookup. For example, a page with products 5 and 7 and combo group 9 gives [5, 7,
                // 9] and [5, 7].
                List<long> peggingProductUids = new List<long>();
                List<long> productUids = new List<long>();
                foreach (NodeViewModel nodeViewModel in products)
                {
                    PeggingProductNodeViewModel peggingProductNodeViewModel = nodeViewModel as PeggingProductNodeViewModel;
                    if (peggingProductNodeViewModel != null)
                    {
                        peggingProductUids.Add(peggingProductNodeViewModel.ProductUid);
                        productUids.Add(peggingProductNodeViewModel.ProductUid);
                    }
                    else
                    {
                        // A combo group node with a null Group adds no uid here and fails the
                        // Group check below, so it never gets rapi-cashier data.
                        PeggingPromotionComboGroupNodeViewModel peggingPromotionComboGroupNodeViewModel = nodeViewModel as PeggingPromotionComboGroupNodeViewModel;
                        if (peggingPromotionComboGroupNodeViewModel != null && peggingPromotionComboGroupNodeViewModel.Group != null)
                        {
                            peggingProductUids.Add(peggingPromotionComboGroupNodeViewModel.Group.uid);
                        }
                    }
                }

                IEnumerable<PassProductPromotion> passProductPromotionList = productRepository.GetPassProductPromotionByProductUids(productUids);

                IProductRapiCashierRepository productRapiCashierRepository =
                    InstanceFactory.Current.GetInstance<IProductRapiCashierRepository>();
                // A record can match a product through ProductUId or a combo group through
                // PromotionComboGroupUId, which is why both kinds of uid go in one list.
                IEnumerable<ProductRapiCashier> productRapiCashierList = productRapiCashierRepository.GetByProductUidOrGroupUid(peggingProductUids);
                // Each record is tested against every node on the page, so the work grows as
                // records times nodes. A record that matches several nodes updates each of them.
                foreach (ProductRapiCashier productRapiCashier in productRapiCashierList)
                {
                    foreach (NodeViewModel nodeViewModel in products)
                    {
                        PeggingProductEditorNodeViewModel peggingProductEditorNodeViewModel = nodeViewModel as PeggingProductEditorNodeViewModel;
                        if (peggingProductEditorNodeViewModel != null && productRapiCashier.ProductUId == peggingProductEditorNodeViewModel.ProductUid)
                        {
                            // When passProductPromotionList is null, null is passed. Otherwise the
                            // first promotion whose productUid matches is used, or null if there
                            // is none.
                            PassProductPromotion passProductPromotion = passProductPromotionList?.FirstOrDefault(o => o.productUid == productRapiCashier.ProductUId);
                            peggingProductEditorNodeViewModel.SetProductRapiCashier(productRapiCashier,passProductPromotion);
                        }
                        else
                        {
                            // A node that is not a matching product node is tried as a combo
                            // group, compared against the record's PromotionComboGroupUId instead
                            // of its ProductUId.
                            PeggingPromotionComboGroupEditorNodeViewModel peggingPromotionComboGroupNodeViewModel = nodeViewModel as PeggingPromotionComboGroupEditorNodeViewModel;
                            if (peggingPromotionComboGroupNodeViewModel != null 
                                && peggingPromotionComboGroupNodeViewModel.Group != null 
                                && peggingPromotionComboGroupNodeViewModel.Group.uid == productRapiCashier.PromotionComboGroupUId)
                            {
                                peggingPromotionComboGroupNodeViewModel.SetProductRapiCashier(productRapiCashier);
                            }
                        }
                    }
                }

                return products;
            }
        }

        /// <summary>
        /// Factory hook used for product nodes. Each node gets the editor view model, a null second
        /// argument, the product and the selector.
        /// </summary>
        protected override ProductNodeViewModel CreateProductNodeViewModel(Product p, ProductSelector productSelector)
        {
            return new PeggingProductEditorNodeViewModel(_peggingProductEditorViewModel, null, p, productSelector);
        }

        /// <summary>
        /// Factory hook used for combo group nodes, tying each one to the same editor view model.
        /// </summary>
        protected override PromotionComboGroupNodeViewModel CreatePromotionComboGroupNodeViewModel(PromotionComboGroup group,
            ProductSelector productSelector)
        {
            return new PeggingPromotionComboGroupEditorNodeViewModel(_peggingProductEditorViewModel, group,productSelector);
        }
    }
}
