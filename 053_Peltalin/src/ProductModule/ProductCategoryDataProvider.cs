/*
 * Builds paged lists of tree nodes for a product selector: top-level categories, subcategories,
 * promotion-combo categories, and the products or combo groups inside a chosen group node. Each
 * query opens a thread connection in a using block and reads through repositories resolved from
 * ObjectsContainer. The Enable properties read and write the shared ProductSelectorViewSetting,
 * which decides which extra nodes are mixed into pages: promotion combo, pass products, create
 * category, create product and temporary product. GetCategories and GetCategoryProducts shrink
 * page sizes, shift offsets and raise record counts so those extra nodes fit. GetSubCategories and
 * GetProducts choose a query by the runtime type of the node passed in.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.ProductModule
{
    public class ProductCategoryDataProvider : ICategoryProductDataProvider
    {
        /// <summary>
        /// Never null after construction; every Enable property writes straight through to this
        /// object, so changes are seen by anyone holding the same setting instance.
        /// </summary>
        private ProductSelectorViewSetting _setting;

        /// <summary>
        /// Resolved once per provider, during field initialisation, before the constructor body
        /// runs.
        /// </summary>
        private ICategoryRepository categoryRepository = ObjectsContainer.GetObject<ICategoryRepository>();
        private IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();

        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

        private IPromotionComboRepository promotionComboRepository = ObjectsContainer.GetObject<IPromotionComboRepository>();

        public ProductCategoryDataProvider(ProductSelectorViewSetting setting)
        {
            _setting = setting ?? new ProductSelectorViewSetting();
        }

        public bool EnableCategoryHideFromClient
        {
            get => _setting.EnableCategoryHideFromClient;
            set => _setting.EnableCategoryHideFromClient = value;
        }

        public bool EnableShowMultistageCategory
        {
            get => _setting.EnableShowMultistageCategory;
            set => _setting.EnableShowMultistageCategory = value;
        }

        public bool EnableMergeMultiSpecProduct
        {
            get => _setting.EnableMergeMultiSpecProduct;
            set => _setting.EnableMergeMultiSpecProduct = value;
        }
        
        public bool EnableShowCreateProductNode
        {
            get => _setting.EnableShowCreateProductNode;
            set => _setting.EnableShowCreateProductNode = value;
        }

        public bool EnableShowCreateTempProductNode
        {
            get => _setting.EnableShowCreateTempProductNode;
            set => _setting.EnableShowCreateTempProductNode = value;
        }

        public bool EnableShowPromotionComboNode
        {
            get => _setting.EnableShowPromotionComboNode;
            set => _setting.EnableShowPromotionComboNode = value;
        }

        public bool EnableShowPassProductCategoryNode
        {
            get => _setting.EnableShowPassProductCategoryNode;
            set => _setting.EnableShowPassProductCategoryNode = value;
        }

        public bool EnableShowCreateCategoryNode
        {
            get => _setting.EnableShowCreateCategoryNode;
            set => _setting.EnableShowCreateCategoryNode = value;
        }

        /// <summary>
        /// Page one shows one slot per enabled extra node followed by categories. With pageSize 10
        /// and both promotion-combo and pass nodes on, page one asks for 8 categories and shows
        /// promo, pass, then the 8. Page two uses offset 10 - 2 = 8 and reads categories 8 to 17,
        /// so none are skipped or repeated.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetCategories(ProductCategorySelector productCategorySelector, int pageNum, int pageSize, out int recordCount)
        {
            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var retGroupNodes = new List<GroupNodeViewModel>();
                recordCount = 0;
                // Index just past the end of the current page in the combined list, used only for
                // the create-category check below.
                var start = pageNum * pageSize;
                var pageSize1 = pageSize;
                // Offset into the category list for a 1-based pageNum: pageSize 10 and pageNum 3
                // give 20 before any adjustment.
                var nextPage = pageSize * (pageNum - 1);
                if (EnableShowPromotionComboNode)
                {
                    if (pageNum == 1)
                        pageSize1--;
                    else
                        nextPage--;
                }
                if (EnableShowPassProductCategoryNode)
                {
                    if (pageNum == 1)
                        pageSize1--;
                    else
                        nextPage--;
                }

                // The repository sets recordCount to the number of categories only; the extra
                // nodes are added to it below.
                var categories = categoryRepository.GetCategoriesWithPage(this.EnableShowMultistageCategory, nextPage, pageSize1, EnableCategoryHideFromClient, out recordCount,_setting.LimitProductAuth);
                foreach (var category in categories)
                {
                    var categoryNode = new CategoryNodeViewModel(category, productCategorySelector);
                    retGroupNodes.Add(categoryNode);
                }

                // The pass node is inserted first, so the promotion-combo node inserted after it
                // ends up at index 0 and the pass node at index 1.
                if (EnableShowPassProductCategoryNode)
                {
                    if (pageNum == 1)
                    {
                        var passProductCategoryNodeViewModel = new PassProductCategoryNodeViewModel(productCategorySelector);
                        retGroupNodes.Insert(0, passProductCategoryNodeViewModel);
                    }
                    // Counted on every page, not only on page one, so the total stays the same
                    // whichever page is asked for.
                    recordCount++;
                }
                
                if (EnableShowPromotionComboNode)
                {
                    if (pageNum == 1)
                    {
                        var promotionComboCategoryNodeViewModel = new PromotionComboCategoryNodeViewModel(false, productCategorySelector);
                        retGroupNodes.Insert(0, promotionComboCategoryNodeViewModel);
                    }
                    recordCount++;
                }

                if (EnableShowCreateCategoryNode)
                {
                    // The create-category node is counted in the total and added after the
                    // categories when start reaches the total; start is pageNum * pageSize,
                    // the end of the current page.
                    recordCount++;
                    // With 23 categories, recordCount becomes 24; for pageSize 10, page 2 gives
                    // start 20, which is below 24, so no node is added, while page 3 gives start
                    // 30 and the node follows the last categories.
                    if (start >= recordCount)
                    {
                        var newCategoryNodeViewModel = new NewCategoryNodeViewModel(productCategorySelector);
                        retGroupNodes.Add(newCategoryNodeViewModel);
                    }
                }

                return retGroupNodes;
            }
        }

        /// <summary>
        /// Node types other than these two, including null, yield an empty list and a count of 0.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetSubCategories(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            if (categoryNode is CategoryNodeViewModel)
                return GetSubProductCategories(productCategorySelector, categoryNode, pageNum, pageSize, out recordCount);
            else if (categoryNode is PromotionComboCategoryNodeViewModel)
                return GetSubPromotionComboCategories(productCategorySelector, categoryNode, pageNum, pageSize, out recordCount);

            recordCount = 0;
            return Enumerable.Empty<GroupNodeViewModel>();
        }

        /// <summary>
        /// Lists the direct children of the given category, without extra nodes, using the same
        /// 1-based offset: pageNum 2 and pageSize 20 read from offset 20.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetSubProductCategories(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            var category = categoryNode as CategoryNodeViewModel;
            // A node of another type, or one with no Category, returns before any connection is
            // opened.
            if (category?.Category == null)
            {
                recordCount = 0;
                return Enumerable.Empty<GroupNodeViewModel>();
            }

            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var retGroupNodes = new List<GroupNodeViewModel>();
                recordCount = 0;
                var nextPage = pageSize * (pageNum - 1);

                var categories = categoryRepository.GetCategoriesWithPage(category.Category.uid, nextPage, pageSize, EnableCategoryHideFromClient, out recordCount,_setting.LimitProductAuth);
                foreach (var item in categories)
                {
                    var productCategoryNode = new CategoryNodeViewModel(item, productCategorySelector);
                    retGroupNodes.Add(productCategoryNode);
                }

                return retGroupNodes;
            }
        }

        /// <summary>
        /// Like GetCategories but with no extra nodes or page adjustments; when the selector names
        /// a period-time menu, the category uids linked to that menu are passed to the repository
        /// search.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetPeriodTimeCategories(ProductCategorySelector productCategorySelector, int pageNum, int pageSize, out int recordCount)
        {
            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var retGroupNodes = new List<GroupNodeViewModel>();
                recordCount = 0;
                var pageSize1 = pageSize;
                var nextPage = pageSize * (pageNum - 1);

                // Stays null when PeriodTimeMenuUid is 0 or negative.
                IEnumerable<long> periodTimeCategoryUids = null;
                if (productCategorySelector.PeriodTimeMenuUid > 0)
                {
                    periodTimeCategoryUids = categoryRepository.GetPeriodTimeCategoryUids(productCategorySelector.PeriodTimeMenuUid);
                }
                 
                var categories = categoryRepository.GetCategoriesWithPage(new SearchCategoryOptions
                {
                    IsLoadChild = this.EnableShowMultistageCategory,
                    HideFromClientEnable = this.EnableCategoryHideFromClient,
                    PeriodTimeCategoryUids = periodTimeCategoryUids,
                }, nextPage, pageSize1,
                out recordCount);
                foreach (var category in categories)
                {
                    var categoryNode = new CategoryNodeViewModel(category, productCategorySelector);
                    retGroupNodes.Add(categoryNode);
                }

                return retGroupNodes;
            }
        }

        /// <summary>
        /// Lists the categories under the promotion-combo node; the node's own content is not used,
        /// only its type.
        /// </summary>
        public IEnumerable<GroupNodeViewModel> GetSubPromotionComboCategories(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            if (!(categoryNode is PromotionComboCategoryNodeViewModel ))
            {
                recordCount = 0;
                return Enumerable.Empty<GroupNodeViewModel>();
            }

            var retGroupNodes = new List<GroupNodeViewModel>();
            using (DBThreadConnection.GetThreadConnection())
            {
                // Resolved on each call, unlike the repositories held in fields.
                var promotionComboCategoryRepository = ObjectsContainer.GetObject<IPromotionComboCategoryRepository>();

                var nextPage = pageSize * (pageNum - 1);
                // recordCount is assigned by the repository inside the using block, so it is set
                // on this path before returning.
                var categories = promotionComboCategoryRepository.GetCategoriesWithPage(nextPage, pageSize, out recordCount);
                foreach (var item in categories)
                {
                    var productCategoryNode = new PromotionComboCategoryNodeViewModel(item, productCategorySelector);
                    retGroupNodes.Add(productCategoryNode);
                }
            }

            return retGroupNodes;
        }

        /// <summary>
        /// recordCount is zeroed first so the null-node path still assigns it. Any node that is
        /// neither a pass node nor a promotion-combo node goes to GetCategoryProducts, which
        /// returns empty unless it is a CategoryNodeViewModel.
        /// </summary>
        public IEnumerable<NodeViewModel> GetProducts(ProductCategorySelector productCategorySelector, GroupNodeViewModel groupNode, int pageNum, int pageSize, out int recordCount)
        {
            recordCount = 0;
            if (groupNode == null)
                return Enumerable.Empty<NodeViewModel>();
            else if (groupNode is PassProductCategoryNodeViewModel)
                return GetPassProducts(productCategorySelector, groupNode, pageNum, pageSize, out recordCount);
            else if (groupNode is PromotionComboCategoryNodeViewModel)
                return GetPromotionComboProducts(productCategorySelector, groupNode, pageNum, pageSize, out recordCount);
            else
                return GetCategoryProducts(productCategorySelector, groupNode, pageNum, pageSize, out recordCount);

        }

        /// <summary>
        /// Passes pageNum itself, not a computed offset, to the repository. A node whose Category
        /// is null sends a null uid.
        /// </summary>
        public IEnumerable<NodeViewModel> GetPromotionComboProducts(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var promotionComboCategoryNodeViewModel = categoryNode as PromotionComboCategoryNodeViewModel;

                recordCount = 0;
                if (promotionComboCategoryNodeViewModel == null)
                    return Enumerable.Empty<NodeViewModel>();

                var promotionComboGroups = promotionComboRepository.GetPromotionComboGroup(promotionComboCategoryNodeViewModel.Category?.Uid, pageNum, pageSize, out recordCount, true);
                var retGroupNodes = new List<NodeViewModel>();
                // A null result from the repository gives an empty list; recordCount keeps what
                // the repository wrote.
                if (promotionComboGroups != null)
                {
                    foreach (var item in promotionComboGroups)
                    {
                        retGroupNodes.Add(new PromotionComboGroupNodeViewModel(item, productCategorySelector));
                    }
                }

                return retGroupNodes;
            }
        }

        /// <summary>
        /// Same shape as GetPromotionComboProducts: pageNum is passed through directly and a null
        /// result becomes an empty list.
        /// </summary>
        public IEnumerable<NodeViewModel> GetPassProducts(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var passProductCategoryNodeViewModel = categoryNode as PassProductCategoryNodeViewModel;

                recordCount = 0;
                if (passProductCategoryNodeViewModel == null)
                    return Enumerable.Empty<NodeViewModel>();

                var products = productRepository.GetPassProduct(passProductCategoryNodeViewModel.Category?.uid, pageNum, pageSize, out recordCount);
                var retGroupNodes = new List<NodeViewModel>();
                if (products != null)
                {
                    foreach (var item in products)
                    {
                        retGroupNodes.Add(new ProductNodeViewModel(item, productCategorySelector));
                    }
                }

                return retGroupNodes;
            }
        }

        /// <summary>
        /// When the temporary-product node is on, it takes index 0 on every page and the repository
        /// is asked for one product fewer, so pageSize 20 fetches 19 products. This node is not
        /// added to recordCount.
        /// </summary>
        public IEnumerable<NodeViewModel> GetCategoryProducts(ProductCategorySelector productCategorySelector, GroupNodeViewModel categoryNode, int pageNum, int pageSize, out int recordCount)
        {
            using (var responsibilityDomain = DBThreadConnection.GetThreadConnection())
            {
                var category = categoryNode as CategoryNodeViewModel;

                recordCount = 0;
                if (category == null)
                    return Enumerable.Empty<NodeViewModel>();

                var originalCategory = category.Category;
                if (originalCategory == null)
                    return Enumerable.Empty<NodeViewModel>();

                var retGroupNodes = new List<NodeViewModel>();
                if (EnableShowCreateTempProductNode)
                {
                    pageSize -= 1;
                    var createTempProductNode = new CreateTempProductNodeViewModel(productCategorySelector);
                    retGroupNodes.Insert(0, createTempProductNode);
                }
                // Cleared on every call so hidden uids loaded for an earlier menu do not carry
                // over to this query through the shared setting.
                _setting.PeriodtimeMenuHideProductUids = null;
                // Only positive menu uids other than 9999 load a hide list; anything else leaves
                // the list null.
                if (productCategorySelector.PeriodTimeMenuUid > 0 && productCategorySelector.PeriodTimeMenuUid != 9999)
                {
                    var periodTimeMenuRepository = InstanceFactory.Current.GetInstance<IPeriodTimeMenuRepository>();
                    _setting.PeriodtimeMenuHideProductUids = periodTimeMenuRepository.GetPeriodtimeMenuHideProductUids(productCategorySelector.PeriodTimeMenuUid);
                }
                // The whole setting is handed over, so the repository sees the current flags and
                // hide list.
                var products = productRepository.GetProductsWithCategoryForSale(originalCategory.uid,
                    _setting, pageNum, pageSize, out recordCount);
                if (products != null)
                {
                    foreach (var item in products)
                    {
                        // RequestProductStock is false when the selector has no view setting.
                        retGroupNodes.Add(new ProductNodeViewModel(item, productCategorySelector) { RequestProductStock = productCategorySelector.ProductSelectorViewSetting?.ReqeustStockProduct ?? false });
                    }
                }

                if (EnableShowCreateProductNode)
                {
                    recordCount += 1;
                    // Uses pageSize after any reduction for the temporary node. With pageSize 10
                    // and 15 products, recordCount becomes 16 and page 2 gives 20 >= 16, so the
                    // create node follows the last products.
                    if (pageNum * pageSize >= recordCount)
                    {
                        var createProductNode = new CreateProductNodeViewModel(productCategorySelector);
                        retGroupNodes.Add(createProductNode);
                    }
                }

                return retGroupNodes;
            }
        }
    }
}
