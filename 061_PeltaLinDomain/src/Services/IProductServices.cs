/*
 * Product catalogue contract covering barcode generation, lookups by uid, stock changes, price
 * updates, colour-size bases, collections, unit conversion and stop-selling checks. The interface
 * is partial, so IProductServices can be spread over more than one declaration. Failure reporting
 * differs from member to member: some return bool with an out msg, some return data directly, and
 * some return void. It references the System.Data.SQLite and PeltaLin.WinClient.Product
 * namespaces.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.WinClient.Product;

namespace PeltaLin.Domain.Services
{
    public partial interface IProductServices : IBaseServices
    {
        void ResetBarcodeRule();

        /// <summary>
        /// The EAN13 and EAN8 builders take an optional storeCode that defaults to an empty string,
        /// while BuildWeightProductCode requires one.
        /// </summary>
        string BuildEAN13(string storeCode = "");

        string BuildEAN8(string storeCode = "");

        /// <summary>
        /// 生成称重码
        /// </summary>
        /// <param name="storeCode">门店编码</param>
        /// <returns></returns>
        string BuildWeightProductCode(string storeCode);

        Product QueryProductByUid(long uid);

        /// <summary>
        /// Takes a map from long keys to decimal amounts and reports success only as a bool.
        /// </summary>
        bool ModifyStockByProductId(Dictionary<long, decimal> dictPS);

        /// <summary>
        /// Two overloads; only the second surfaces a message through msg.
        /// </summary>
        List<ProductUidWithStock> QueryStockByProductUids(List<long> productUids);
        List<ProductUidWithStock> QueryStockByProductUids(List<long> productUids, out string msg);

        List<ProductSnErrorInfo> QueryProductSnVOs(List<string> snList);

        Product QueryProductAndModifyStockByUid(long uid);

        bool UpdateProductPresetPricesFromRemote();

        /// <summary>
        /// The query and the add share the same model type, and both return a ProductColorSizeBase.
        /// </summary>
        ProductColorSizeBase QueryProductColorSizeBaseByName(ProductColorSizeBase model);

        ProductColorSizeBase AddProductColorSizeBaseByName(ProductColorSizeBase model);

        /// <summary>
        /// coverUnits is nullable, so callers may pass null; the outcome comes back as a bool and
        /// msg.
        /// </summary>
        bool AddProduct(List<Product> products, int? coverUnits, out string msg);

        /// <summary>
        /// Price updates report only a bool, with no message.
        /// </summary>
        bool UpdateProductPrice(List<UpdateSellPriceItem> list);

        /// <summary>
        /// 库存盘点(根据扫码库存列表回来的数据更新库存)
        /// </summary>
        /// <param name="estimateProductStockRequestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool EstimateProductStock(EstimateProductStockRequestModel estimateProductStockRequestModel, out string msg);

        bool UpdateCateHaveStock(UpdateCateHaveStock updateCateHaveStocks, out string msg);

        bool UpdateCateSellStateToNormalAndUpdateStock(UpdateCateSellStateToNormalAndUpdateStock updateCateSellStateToNormalAndUpdateStock, out string msg);

        bool UpdateProductBacths();

        /// <summary>
        /// Returns an SdkProductGuess from a barcode string, with no message.
        /// </summary>
        SdkProductGuess GuessProduct(string barCode);

        bool AdjustProductPrice(AdjustProductPriceRequestModel adjustProductPriceRequestModel, out string msg);

        /// <summary>
        /// 查询套餐项的所有商品是否都是非库存商品
        /// </summary>
        /// <param name="promotionComboGroupUId"></param>
        /// <returns></returns>
        bool IsPackageItemAllNotStock(long promotionComboGroupUId);

        /// <summary>
        /// Checks a proposed price for one product uid; msg carries the text behind a false result.
        /// </summary>
        bool CheckPriceSchedulePrice(long productUid, decimal newPrice, out string msg);

        /// <summary>
        /// 查询商品(根据Uids查询)
        /// </summary>
        /// <param name="uids"></param>
        /// <returns></returns>
        IEnumerable<Product> QueryProductByUids(List<long> uids);

        /// <summary>
        /// The collection query returns detail items, and UpdateProductCollect reports only a bool.
        /// </summary>
        IEnumerable<QueryProductCollectReponseDetail> QueryProductCollect(QueryProductCollectRequest request);

        bool UpdateProductCollect(UpdateProductCollectRequest request);

        /// <summary>
        /// 获取换算后的单位数量(解决120.00g后面带了2个0)
        /// </summary>
        /// <returns></returns>
        string GetMixedUnitQuantity(Decimal baseUnitQuantity, List<ProductUnitExchange> unitExchangeList, bool withUnit = true);

        /// <summary>
        /// 检查商品是否停止销售
        /// </summary>
        /// <param name="products"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool CheckProductIsStopSelling(List<Product> products, out string msg);

        /// <summary>
        /// 获取商品属性包
        /// </summary>
        /// <param name="productAttributePackages"></param>
        /// <param name="packUid"></param>
        /// <returns></returns>
        string GetProductAttributePackage(List<ProductAttributePackage> productAttributePackages, long packUid);

        /// <summary>
        /// 获取商品属性包
        /// </summary>
        /// <param name="productAttributePackages"></param>
        /// <returns></returns>
        string GetProductAttributePackage(ProductAttributePackage productAttributePackages);

        /// <summary>
        /// 更新库存
        /// </summary>
        /// <param name="productUidWithStocks"></param>
        bool ModifyStockByProductIds(List<ProductUidWithStock> productUidWithStocks);

        /// <summary>
        /// Returns void, so any output has to come through side effects, such as the pStocks and
        /// productUnitExchange dictionaries the caller passes in; isRefund is the one flag.
        /// </summary>
        void GetFlavorProductStock(List<TicketItem> ticketItems, Dictionary<long, decimal> pStocks, bool isRefund, Dictionary<string, decimal> productUnitExchange);

        /// <summary>
        /// Takes no input and reports only a bool.
        /// </summary>
        bool UpdateProductTablesData();

        /// <summary>
        /// 查询某商品是否有价格表估清
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        bool IsProductSellOffForDisplay(Product product);

        /// <summary>
        /// 扫描Extcode查询商品，如果没有则查询条码，条码数据再查拓展码
        /// </summary>
        /// <param name="code">输入码</param>
        /// <param name="msg">信息提示</param>
        /// <returns></returns>
        bool QueryByBarcodeOrExtCodes(string code, out string msg);
    }
}
