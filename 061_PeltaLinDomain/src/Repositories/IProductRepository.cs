/*
 * Declares the product data contract, which other code uses to look products up by barcode, uid,
 * keyword, category, tag, full barcode or promotion rule. It also covers building scale transfer
 * lists, changing stock, prices and product rows, and cached attribute and weigh-product data. It
 * extends ICacheable, so an implementation must also meet that contract. Many paged queries take a
 * page number and a page size and pass a total back through an out parameter alongside the
 * returned page.
 */
using System.Collections.Generic;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework.Scales.BarcodeScales;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IProductRepository : ICacheable
    {
        /// <summary>
        /// Returns a sequence rather than one product, so a caller must handle zero matches or
        /// several matches.
        /// </summary>
        IEnumerable<Product> GetProductByProductSN(string barcode);

        /// <summary>
        /// Both flags are optional and default to false, so a call that passes only the barcode
        /// takes those defaults.
        /// </summary>
        IEnumerable<Product> GetProductByBarcode(string barcode, bool isHide = false, bool isHideFromOrder = false);

        IEnumerable<Product> GetProductByBarcodeForRule(string barcode);

        /// <summary>
        /// useSaleProductRange has no default, so every caller must choose it explicitly.
        /// </summary>
        IEnumerable<Product> GetProductByBarcodeOrItemNo(string keyword, bool useSaleProductRange);

        ProductCustomerPrice GetProductCustomerPrice(long productUId, long customerCategoryUId, long customerUid);

        IEnumerable<PassProductPromotion> GetPassProductPromotionByProductUids(IEnumerable<long> productUids);

        /// <summary>
        /// Unlike GetProductCustomerPrice, which takes the same three uids and returns the price
        /// object, this returns a nullable decimal, so a caller must check for null before using it
        /// as a price.
        /// </summary>
        decimal? GetProductCustomerPriceNumber(long productUId, long customerCategoryUId, long customerUid);

        /// <summary>
        /// includeDisabled defaults to true, the opposite of the false defaults on the flags of the
        /// lookups above.
        /// </summary>
        bool HasProductByBarcode(string barCode, bool includeDisabled = true);

        /// <summary>
        /// products may be omitted, and then it arrives as null. isTSDiscountPrice defaults to
        /// false, as it does on the other scale methods below.
        /// </summary>
        List<ProductForBarcodeScaleDto> GetProductForBarcodeScaleDevice(List<long> categories, List<long> products = null, bool isTSDiscountPrice = false);

        /// <summary>
        /// canPrecision defaults to true and maxQueryCount to -1. conditions is passed as one plain
        /// string.
        /// </summary>
        List<TransferProductDto> GetProductMatchingForScale(string conditions, bool isTSDiscountPrice = false, bool isHide = false, bool canPrecision = true, int maxQueryCount = -1);

        List<TransferProductDto> GetTransferProductForScale(long[] productUids, bool isTSDiscountPrice = false);

        List<TransferProductDto> GetTransPPromotionForScale(long[] promotionUids, bool isTSDiscountPrice = false);

        /// <summary>
        /// Returns category uids as longs, which is the form GetProductForBarcodeScaleDevice takes
        /// for its categories list.
        /// </summary>
        List<long> GetScaleValidCategories();

        IEnumerable<Product> GetSeriesPoductList(string barcode);

        /// <summary>
        /// This overload adds spu and two flags that default to false. A call with one string binds
        /// to the single-parameter overload above.
        /// </summary>
        IEnumerable<Product> GetSeriesPoductList(string barCode, string spu, bool displayspu = false, bool isHideFromOrder = false);

        IEnumerable<Product> GetProductForAppointment();

        bool IsWeighProduct(long productUId);

        /// <summary>
        /// reload defaults to false. It sits beside IsWeighProduct, which answers for one product
        /// uid.
        /// </summary>
        void LoadWeighProductCache(bool reload = false);

        IEnumerable<Product> GetPoductListByUids(IEnumerable<long> uIds);

        IEnumerable<Product> GetPoductListByFullBarcode(string fullBarcode);

        IEnumerable<Product> GetSalePoductListByUids(IEnumerable<long> uIds);

        IEnumerable<Product> GetSimpleProductListByUids(IEnumerable<long> uIds);

        IEnumerable<Product> GetPoductList();

        IEnumerable<Product> GetPoductListSimpleColumn();

        /// <summary>
        /// This method and the next have identical parameters, and each passes its total back
        /// through count.
        /// </summary>
        IEnumerable<BatchProduct> GetQualityGuaranteePeriodRemind(int remainingTime, int pageNum, int pageSize, out int count);
        IEnumerable<BatchProduct> GetQualityGuaranteePeriodProduct(int remainingTime, int pageNum, int pageSize, out int count);

        /// <summary>
        /// Unlike the two methods above, this takes one uid instead of paging parameters and
        /// returns no count.
        /// </summary>
        IEnumerable<BatchProduct> GetQualityGuaranteePeriodProductBatch(int remainingTime, long uId);

        IEnumerable<Product> GetProductForLowStocks();

        /// <summary>
        /// This is the paged overload of the method above; only this one passes a count back.
        /// </summary>
        IEnumerable<Product> GetProductForLowStocks(int pageNum, int pageSize, out int count);

        /// <summary>
        /// dictPS maps long keys to decimal amounts, and one bool covers the whole dictionary, so
        /// the result alone cannot show which entry failed.
        /// </summary>
        bool ModifyStockByProductId(Dictionary<long, decimal> dictPS);

        Product GetProductByUId(long uId);

        bool AddProductPresetPriceList(IEnumerable<ProductPresetPriceRequestModel> timePrices);

        /// <summary>
        /// Returns a nullable decimal for a product uid, so a caller must be ready for null.
        /// </summary>
        decimal? GetProductPresetPrice(long productUid);

        bool ModifyProduct(List<Product> products);

        bool AddProductList(List<Product> products);

        /// <summary>
        /// barcodes is a params array, so a call may pass no barcodes at all.
        /// </summary>
        IEnumerable<Product> GetProducts(params string[] barcodes);

        /// <summary>
        /// When both overloads apply only in expanded form, C# prefers the one with more declared
        /// parameters. So GetProducts("123") binds here, with keyWords "123" and an empty barcodes
        /// array.
        /// </summary>
        IEnumerable<Product> GetProducts(string keyWords, params string[] barcodes);

        IEnumerable<Product> GetProductsWithCategoryForSale(long categoryUId, string sqlCondition = "");

        /// <summary>
        /// Three overloads share this name. This one adds paging, an out count, a merge flag and
        /// isHideFromOrder, which defaults to false.
        /// </summary>
        IEnumerable<Product> GetProductsWithCategoryForSale(long categoryUId, bool isMergeSpecProduct, int pageNum, int pageSize, out int count, string sqlCondition = "", bool isHideFromOrder = false);

        /// <summary>
        /// This overload takes a ProductSelectorViewSetting in place of the separate flags and the
        /// sqlCondition text.
        /// </summary>
        IEnumerable<Product> GetProductsWithCategoryForSale(long categoryUId, ProductSelectorViewSetting productSelectorViewSetting, int pageNum, int pageSize, out int count);

        IEnumerable<Product> GetProductsWithCategoryForEdit(long categoryUId, int pageNum, int pageSize, out int count);

        IEnumerable<Product> GetGiftPlatterProductsWithCategoryForSale(long categoryUId, int pageNum, int pageSize, out int count);

        IEnumerable<Product> GetSellOffProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count);

        IEnumerable<Product> GetPrePackageProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count);

        IEnumerable<Product> GetProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count, bool isHideFromOrder = false);

        IEnumerable<Product> GetAIProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count);

        /// <summary>
        /// Unlike the overload above, which takes pageNum and pageSize, this one takes paging as a
        /// DataPageInfo together with a view setting.
        /// </summary>
        IEnumerable<Product> GetProductsWithKeyword(string keyword, DataPageInfo dataPageInfo, ProductSelectorViewSetting productSelectorViewSetting, out int count);

        IEnumerable<Product> GetGPProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count);

        IEnumerable<Product> GetDIProductsWithKeyword(string keyword, int pageNum, int pageSize, out int count, bool isShowCaseProduct = true);

        /// <summary>
        /// This one passes its total back as recordCount, where most of its neighbours use count.
        /// </summary>
        IEnumerable<Product> GetProductByTagUids(long tagUid, int pageIndex, int pageSize, out int recordCount, bool isHideFromOrder = false);

        IEnumerable<Product> GetProductByUids(IEnumerable<long> uids, int pageNum, int pageSize, out int count, bool isHideFromOrder = false);

        /// <summary>
        /// categoryUid is nullable, so a call may pass null for it.
        /// </summary>
        IEnumerable<Product> GetPassProduct(long? categoryUid, int pageNum, int pageSize, out int count);

        List<Product> GetProductListByCombos(long promotionComboGroupUId);

        decimal? GetTaxFeeRateByProductUId(long productUId);

        IEnumerable<long> GetProductUidsWithSellOff();

        IEnumerable<Product> GetProductByFullBarcode(string fullBarcode);

        IEnumerable<Product> GetProductByFullBarcodeOrName(string fullBarcodeOrName);

        bool ModifyStockAndBuyPriceByProducts(List<Product> products);

        IEnumerable<ProductCustomerPrice> GetProductCustomerPrices(long productUId);

        IEnumerable<Product> GetProductByName(List<string> prductNames);

        /// <summary>
        /// Returns a dictionary from a long key to a Product, not a sequence.
        /// </summary>
        Dictionary<long, Product> GetSeparableProduct();

        IEnumerable<ProductSeparable> GetSeparableProductAll();

        IEnumerable<ProductSeparable> GetSeparableProductItem(long separateUid);

        ProductCommonAttribute GetProductCommonAttributeByProductUId(long productUId);

        IEnumerable<ProductCommonAttribute> GetProductCommonAttributeByProductUIds(long[] productUIds);

        IEnumerable<ProductCommonAttribute> GetProductCommonAttributeByTiming();

        ProductCommonAttribute GetProductCommonAttributeByTimingForProductUId(long productUId);

        bool IsPackageItemAllNotStock(long promotionComboGroupUId);

        /// <summary>
        /// 获取多颜色尺码的商品数据列表
        /// </summary>
        /// <param name="attribute5">产品属性5</param>
        /// <returns></returns>
        IEnumerable<Product> GetMultiColorSizeProducts(string attribute5);

        /// <summary>
        /// 根据产品属性5获取 多规格商品
        /// </summary>
        /// <param name="attribute5">产品属性5:一般情况是商品SPU</param>
        /// <returns></returns>
        IEnumerable<Product> GetMultiSpecificationProducts(string attribute5);


        void SetProductCombProductItemStock(Product product);

        /// <summary>
        /// Both overloads return nothing; one takes a single product and the other a sequence.
        /// </summary>
        void SetProductCombProductItemStock(IEnumerable<Product> products);
        List<Product> GetProductByTagUIds(List<long> tagUids);
        /// <summary>
        /// Its signature matches GetProductByUids exactly, including isHideFromOrder defaulting to
        /// false.
        /// </summary>
        IEnumerable<Product> GetCommonProductByUids(IEnumerable<long> uids, int pageNum, int pageSize, out int count, bool isHideFromOrder = false);

        /// <summary>
        /// <para>刷新指定商品的属性缓存</para>
        /// <para>productUid=0时：刷新所有</para>
        /// </summary>
        void RefreshProductCommonAttributeCache(long productUid = 0);
        /// <summary>
        /// 判该该条码/UID的商品是否沽清
        /// </summary>
        bool IsSellOutByBarCode(string fullBarCode);

        IEnumerable<Product> GetSellOffProductByCate();

        void SetEstimateStock(IEnumerable<Product> products);

        /// <summary>
        /// Returns a nullable long for a product uid, so a caller must handle null.
        /// </summary>
        long? GetWeighPortionItemUid(long productUid);

        /// <summary>
        /// Paging comes in as a DataPageInfo, and the total comes back through recordCount.
        /// </summary>
        IEnumerable<Product> GetProductInPromotionProductSelectionRule(PromotionProductSelectionRule promotionProductSelectionRule, string keyword, DataPageInfo productPageInfo, out int recordCount);

        /// <summary>
        /// 将商品或分类 设置为不能低于0库存销售
        /// </summary>
        /// <param name="productUid"></param>
        /// <param name="categoryUid"></param>
        /// <returns></returns>
        bool DisableSaleBelowZeroForProduct(long productUid, long? categoryUid = null);


        /// <summary>
        /// 获取具有AI质检提醒的商品
        /// </summary>
        /// <param name="productUids"></param>
        /// <returns>Dictionary<商品Uid,AI质检提醒的商品记数></returns>
        Dictionary<long, int> GetProductAIQualityControlReminders(IEnumerable<long> productUids);

        IEnumerable<Product> GetAIProducts(List<string> barcodes);

        IEnumerable<Product> GetProductByKeyword(SearchProductOptionsByKeyword options, string keyword);

        /// <summary>
        /// Takes one uid and returns a single string.
        /// </summary>
        string GetProductFullBarcodeByUid(long Uid);

        string GetProductUniqueCodeRule(string barcode);
    }
}
