/*
 * Wraps product calls to the JavaApi host. Each remote method sends a request model to a
 * RemoteServicePaths path through DoJavaApiRequest and treats any status other than Success as
 * failure. On failure it logs the server message or the exception asynchronously and returns null
 * or false, with msg where the signature has one, instead of throwing. The online stock query is
 * the one path that also writes locally: its rows are folded into a uid-to-stock dictionary and
 * handed to IProductRepository, and QueryProductAndModifyStockByUid relies on that write before it
 * reads the product back. Barcode generation and the stop-selling check use only local state: a
 * shared locked Random, the industry version, user config and product attributes.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.WinClient.Product;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 商品服务：线上库存查询（写回本地库存）、SN码校验与按Uid查询商品经 JavaApi（RemoteServicePaths 中的路径），
    /// 本地库存更新经 IProductRepository。
    /// Written from its callers (the cart's online stock check before placing an order, the serial number
    /// editor, AppointmentServices, UpdateProductsNotificationSubscriber; mapped by ObjectInitializer and
    /// HostService's ObjectsContainerConfig). HostExtension's two ProductServices are the host's own stock
    /// services with other members, not this interface. Members no built caller uses throw NotSupportedException.
    /// </summary>
    public partial class ProductServices : IProductServices, IBaseServices
    {
        /// <summary>
        /// 查询商品线上库存；成功时写回本地商品库存（购物车随后按本地商品校验库存），失败时 msg 说明原因并返回 null。
        /// </summary>
        public List<ProductUidWithStock> QueryStockByProductUids(List<long> productUids, out string msg)
        {
            msg = string.Empty;
            try
            {
                var result = this.DoJavaApiRequest<QueryStockByProductUidsRequestModel, ApiResult<List<ProductUidWithStock>>>(RemoteServicePaths.QueryStockByProductUids, new QueryStockByProductUidsRequestModel() { productUids = productUids });
                // Any non-Success status ends here. When the server gives no text, a localized
                // default is used, so a failed call never leaves msg empty.
                if (result.Status != ResponseStatus.Success)
                {
                    msg = result.GetMessage();
                    if (string.IsNullOrEmpty(msg)) msg = "获取商品库存失败".Localize();
                    LoggerFactory.GetLogger().ErrorAsync("QueryStockByProductUids:" + msg);
                    return null;
                }
                // A successful reply without Data counts as no stock rows. The empty list still
                // goes to the local write as an empty dictionary and is returned, so null only
                // ever signals failure.
                var stocks = result.Data ?? new List<ProductUidWithStock>();
                // The local write's bool result is ignored. Because the write runs inside the try,
                // a repository exception turns the whole call into null with the exception text in
                // msg, even though the server answered.
                ModifyStockByProductIds(stocks);
                return stocks;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("QueryStockByProductUids:获取商品库存出错", ex);
                return null;
            }
        }

        /// <summary>
        /// 校验SN码：返回已被其他商品线上使用（或无效）的SN码；查询失败时返回 null。
        /// </summary>
        public List<ProductSnErrorInfo> QueryProductSnVOs(List<string> snList)
        {
            try
            {
                var result = this.DoJavaApiRequest<QueryProductSnVOsRequest, ApiResult<List<ProductSnErrorInfo>>>(RemoteServicePaths.QueryProductSnVOs, new QueryProductSnVOsRequest() { productSns = snList });
                // On success Data is returned as is, so a reply without Data also yields null, the
                // same as a failed call.
                if (result.Status == ResponseStatus.Success) return result.Data;
                LoggerFactory.GetLogger().ErrorAsync("QueryProductSnVOs:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryProductSnVOs:查询SN码出错", ex);
            }
            return null;
        }

        /// <summary>
        /// 查询商品(根据Uids查询)：服务器上的最新商品数据；失败时返回 null。
        /// </summary>
        public IEnumerable<Product> QueryProductByUids(List<long> uids)
        {
            try
            {
                // Sends the stock request model because it carries the same productUids list; only
                // the path differs from the stock query.
                var result = this.DoJavaApiRequest<QueryStockByProductUidsRequestModel, ApiResult<List<Product>>>(RemoteServicePaths.QueryByUids, new QueryStockByProductUidsRequestModel() { productUids = uids });
                if (result.Status == ResponseStatus.Success) return result.Data;
                LoggerFactory.GetLogger().ErrorAsync("QueryProductByUids:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryProductByUids:查询商品出错", ex);
            }
            return null;
        }

        /// <summary>
        /// 更新本地库存
        /// </summary>
        public bool ModifyStockByProductIds(List<ProductUidWithStock> productUidWithStocks)
        {
            // Duplicate uids collapse to the last entry: [(5, 3), (5, 7)] becomes {5: 7}. A null
            // list throws here, outside any try.
            var dictPS = new Dictionary<long, decimal>();
            foreach (var item in productUidWithStocks)
            {
                dictPS[item.productUid] = item.stock;
            }
            return ModifyStockByProductId(dictPS);
        }

        /// <summary>更新本地库存：按商品Uid设置 product.stock（IProductRepository）。</summary>
        public bool ModifyStockByProductId(Dictionary<long, decimal> dictPS)
        {
            // The repository is resolved from ObjectsContainer on every call rather than held in a
            // field.
            return ObjectsContainer.GetObject<IProductRepository>().ModifyStockByProductId(dictPS);
        }

        /// <summary>查询商品线上库存并写回本地库存；失败时返回 null（原因记入日志）。</summary>
        public List<ProductUidWithStock> QueryStockByProductUids(List<long> productUids)
        {
            string msg;
            // The message is dropped, so failures show only through the null result and the log
            // entry the overload writes.
            return QueryStockByProductUids(productUids, out msg);
        }

        /// <summary>
        /// 查询商品线上库存并写回本地库存，返回本地的该商品（库存为线上库存）；查询失败或本地没有该商品时返回 null。
        /// </summary>
        public Product QueryProductAndModifyStockByUid(long uid)
        {
            // Order matters: the stock query first writes the online stock into the local row, so
            // the product read next carries it. On failure the local row is not read at all.
            if (QueryStockByProductUids(new List<long>() { uid }) == null) return null;
            return ObjectsContainer.GetObject<IProductRepository>().GetProductByUId(uid);
        }

        public void ResetBarcodeRule() { throw new NotSupportedException("ResetBarcodeRule"); }

        /// <summary>
        /// Shared by all instances. System.Random is not safe for concurrent use, so every draw
        /// happens under a lock on this object.
        /// </summary>
        private static readonly Random barcodeRandom = new Random();

        /// <summary>
        /// 生成EAN13条码：门店码（空时无前缀）后补随机数字到12位，再加校验位（EAN13.GetCheckCode）；
        /// 调用方自行排除本地已有的条码。
        /// </summary>
        public string BuildEAN13(string storeCode = "")
        {
            var digits = new System.Text.StringBuilder(storeCode ?? string.Empty);
            // A store code longer than 12 characters is cut to 12, leaving no random part. Its
            // characters are not checked to be digits.
            if (digits.Length > 12) digits.Length = 12;
            // Pads with random decimal digits up to 12 characters: for storeCode "123", nine
            // digits are drawn, giving for example "123480917265".
            lock (barcodeRandom)
            {
                while (digits.Length < 12) digits.Append((char)('0' + barcodeRandom.Next(10)));
            }
            var content = digits.ToString();
            // The 13th character is whatever EAN13.GetCheckCode computes from the 12-character
            // body.
            return content + PeltaLin.Infrastructure.Barcode.EAN13.GetCheckCode(content);
        }

        public string BuildEAN8(string storeCode = "") { throw new NotSupportedException("BuildEAN8"); }

        public string BuildWeightProductCode(string storeCode) { throw new NotSupportedException("BuildWeightProductCode"); }

        public Product QueryProductByUid(long uid) { throw new NotSupportedException("QueryProductByUid"); }

        public bool UpdateProductPresetPricesFromRemote() { throw new NotSupportedException("UpdateProductPresetPricesFromRemote"); }

        public ProductColorSizeBase QueryProductColorSizeBaseByName(ProductColorSizeBase model) { throw new NotSupportedException("QueryProductColorSizeBaseByName"); }

        public ProductColorSizeBase AddProductColorSizeBaseByName(ProductColorSizeBase model) { throw new NotSupportedException("AddProductColorSizeBaseByName"); }

        /// <summary>
        /// 新增商品信息：把商品推送到云端（RemoteServicePaths.AddProducts）；失败时 msg 为服务器的原因。
        /// </summary>
        public bool AddProduct(List<Product> products, int? coverUnits, out string msg)
        {
            msg = string.Empty;
            try
            {
                var request = new ProductRequestDto() { sdkProducts = products };
                // coverUnits and cashierUid are set only when a value exists; otherwise the
                // request keeps its model defaults.
                if (coverUnits.HasValue) request.coverUnits = coverUnits.Value;
                if (Cashier.Current != null) request.cashierUid = Cashier.Current.UId;
                var result = this.DoJavaApiRequest<ProductRequestDto, ApiResult>(RemoteServicePaths.AddProducts, request);
                if (result.Status == ResponseStatus.Success) return true;
                msg = result.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("AddProduct:" + msg);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("AddProduct:新增商品出错", ex);
            }
            return false;
        }

        public bool UpdateProductPrice(List<UpdateSellPriceItem> list) { throw new NotSupportedException("UpdateProductPrice"); }

        /// <summary>沽清：按估清数量设置商品线上库存（RemoteServicePaths.EstimateProductStock）；失败时 msg 为服务器的原因。</summary>
        public bool EstimateProductStock(EstimateProductStockRequestModel estimateProductStockRequestModel, out string msg)
        {
            msg = string.Empty;
            try
            {
                var result = this.DoJavaApiRequest<EstimateProductStockRequestModel, ApiResult>(RemoteServicePaths.EstimateProductStock, estimateProductStockRequestModel);
                // Success needs only a Success status; any data in the reply is ignored, and the
                // caller's model is sent unchanged.
                if (result.Status == ResponseStatus.Success) return true;
                msg = result.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("EstimateProductStock:" + msg);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("EstimateProductStock出错", ex);
            }
            return false;
        }

        public bool UpdateCateHaveStock(UpdateCateHaveStock updateCateHaveStocks, out string msg) { throw new NotSupportedException("UpdateCateHaveStock"); }

        /// <summary>取消沽清并恢复库存（RemoteServicePaths.UpdateCateSellStateToNormalAndUpdateStock）；失败时 msg 为服务器的原因。</summary>
        public bool UpdateCateSellStateToNormalAndUpdateStock(UpdateCateSellStateToNormalAndUpdateStock updateCateSellStateToNormalAndUpdateStock, out string msg)
        {
            msg = string.Empty;
            try
            {
                var result = this.DoJavaApiRequest<UpdateCateSellStateToNormalAndUpdateStock, ApiResult>(RemoteServicePaths.UpdateCateSellStateToNormalAndUpdateStock, updateCateSellStateToNormalAndUpdateStock);
                // Same pattern as the sell-out call: msg is left empty on success and filled with
                // the server's text or the exception message on failure.
                if (result.Status == ResponseStatus.Success) return true;
                msg = result.GetMessage();
                LoggerFactory.GetLogger().ErrorAsync("UpdateCateSellStateToNormalAndUpdateStock:" + msg);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("UpdateCateSellStateToNormalAndUpdateStock出错", ex);
            }
            return false;
        }

        public bool UpdateProductBacths() { throw new NotSupportedException("UpdateProductBacths"); }

        /// <summary>
        /// 条码猜价：按条码向服务器查询商品名称与售价（RemoteServicePaths.ProductGuessGet）；没有结果或失败时返回 null。
        /// </summary>
        public SdkProductGuess GuessProduct(string barCode)
        {
            try
            {
                // This call passes 8000 as the extra argument that the other requests in this
                // class leave at its default.
                var result = this.DoJavaApiRequest<ProductGuessRequestModel, ApiResult<SdkProductGuess>>(RemoteServicePaths.ProductGuessGet, new ProductGuessRequestModel() { barcode = barCode }, 8000);
                if (result.Status == ResponseStatus.Success) return result.Data;
                LoggerFactory.GetLogger().ErrorAsync("GuessProduct:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GuessProduct:条码猜价出错", ex);
            }
            return null;
        }

        public bool AdjustProductPrice(AdjustProductPriceRequestModel adjustProductPriceRequestModel, out string msg) { throw new NotSupportedException("AdjustProductPrice"); }

        public bool IsPackageItemAllNotStock(long promotionComboGroupUId) { throw new NotSupportedException("IsPackageItemAllNotStock"); }

        public bool CheckPriceSchedulePrice(long productUid, decimal newPrice, out string msg) { throw new NotSupportedException("CheckPriceSchedulePrice"); }

        /// <summary>查询时间段内的商品领用记录（RemoteServicePaths.QueryProductCollect）；失败时返回 null。</summary>
        public IEnumerable<QueryProductCollectReponseDetail> QueryProductCollect(QueryProductCollectRequest request)
        {
            try
            {
                var result = this.DoJavaApiRequest<QueryProductCollectRequest, QueryProductCollectReponse>(RemoteServicePaths.QueryProductCollect, request);
                // Unlike the SN and product queries, a success without data becomes an empty list,
                // so null only means the request failed.
                if (result.Status == ResponseStatus.Success) return result.data ?? new List<QueryProductCollectReponseDetail>();
                LoggerFactory.GetLogger().ErrorAsync("QueryProductCollect:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("QueryProductCollect:查询商品领用出错", ex);
            }
            return null;
        }

        /// <summary>更新商品领用记录的打印状态（RemoteServicePaths.UpdateProductCollect）。</summary>
        public bool UpdateProductCollect(UpdateProductCollectRequest request)
        {
            try
            {
                var result = this.DoJavaApiRequest<UpdateProductCollectRequest, ApiResult>(RemoteServicePaths.UpdateProductCollect, request);
                if (result.Status == ResponseStatus.Success) return true;
                LoggerFactory.GetLogger().ErrorAsync("UpdateProductCollect:" + result.GetMessage());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("UpdateProductCollect:更新商品领用出错", ex);
            }
            return false;
        }

        public string GetMixedUnitQuantity(decimal baseUnitQuantity, List<ProductUnitExchange> unitExchangeList, bool withUnit = true) { throw new NotSupportedException("GetMixedUnitQuantity"); }

        /// <summary>
        /// 检查商品是否停止销售：与商品面板的停售标记同一规则（普通/咖啡/水吧版开启“方便新操作设置”时，
        /// 商品通用属性 IsNewly 为 3 即停售）；有停售商品时返回 false，msg 列出其名称。
        /// </summary>
        public bool CheckProductIsStopSelling(List<Product> products, out string msg)
        {
            msg = string.Empty;
            // Nothing to check counts as passing; msg stays empty whenever true is returned.
            if (products == null || products.Count == 0) return true;
            // The rule applies only to the Normal, Coffee and WaterBar industry versions; every
            // other version passes all products.
            if (!(PosClientContext.IndustryVersion == IndustryVersion.Normal
                || PosClientContext.IndustryVersion == IndustryVersion.Coffee
                || PosClientContext.IndustryVersion == IndustryVersion.WaterBar)) return true;
            // The repository lookup may yield null here. A missing repository or a config value
            // other than "1" turns the check off.
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            if (userConfigRepository == null || !userConfigRepository.EqualsValue(UserConfigKeys.方便新操作设置, "1")) return true;

            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            var stopped = new List<string>();
            foreach (var product in products)
            {
                // Null entries are skipped. Each product costs one attribute lookup in the local
                // repository, and a product without attributes is never counted as stopped.
                if (product == null) continue;
                var attribute = productRepository.GetProductCommonAttributeByProductUId(product.uId);
                if (attribute != null && attribute.IsNewly == 3) stopped.Add(product.name);
            }
            if (stopped.Count == 0) return true;
            // All stopped names go into one comma-joined message: products A and B give the
            // localized template filled with "A,B".
            msg = string.Format("商品[{0}]已停售！".Localize(), string.Join(",", stopped));
            return false;
        }

        public string GetProductAttributePackage(List<ProductAttributePackage> productAttributePackages, long packUid) { throw new NotSupportedException("GetProductAttributePackage"); }

        public string GetProductAttributePackage(ProductAttributePackage productAttributePackages) { throw new NotSupportedException("GetProductAttributePackage"); }

        public void GetFlavorProductStock(List<TicketItem> ticketItems, Dictionary<long, decimal> pStocks, bool isRefund, Dictionary<string, decimal> productUnitExchange) { throw new NotSupportedException("GetFlavorProductStock"); }

        public bool UpdateProductTablesData() { throw new NotSupportedException("UpdateProductTablesData"); }

        public bool IsProductSellOffForDisplay(Product product) { throw new NotSupportedException("IsProductSellOffForDisplay"); }

        /// <summary>
        /// 根据条码或外码查询云端商品（RemoteServicePaths.QueryByBarcodeOrExtCodes）并把本地没有的商品存入本地，
        /// 之后重新扫码即可找到；云端也没有时返回 false。
        /// </summary>
        public bool QueryByBarcodeOrExtCodes(string code, out string msg)
        {
            msg = string.Empty;
            try
            {
                // Always queries a single code; the tables list is sent exactly as given.
                var request = new QueryByBarcodeOrExtCodesRequestModel() { codes = new List<string>() { code }, tables = new List<string>() { "0" } };
                var result = this.DoJavaApiRequest<QueryByBarcodeOrExtCodesRequestModel, ApiResult<List<Product>>>(RemoteServicePaths.QueryByBarcodeOrExtCodes, request);
                if (result.Status != ResponseStatus.Success)
                {
                    msg = result.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync("QueryByBarcodeOrExtCodes:" + msg);
                    return false;
                }
                var products = result.Data;
                // No match on the server is reported as 该商品不存在 rather than as a server error, so
                // msg then comes from this text and not from the reply.
                if (products == null || products.Count == 0)
                {
                    msg = "该商品不存在".Localize();
                    return false;
                }
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                var localUids = new HashSet<long>();
                // A null local lookup is treated as no local products, so every returned product
                // is then added.
                foreach (var local in productRepository.GetPoductListByUids(products.ConvertAll(o => o.uId)) ?? new List<Product>())
                {
                    localUids.Add(local.uId);
                }
                var newProducts = products.FindAll(o => !localUids.Contains(o.uId));
                // Only products missing locally are inserted, leaving existing local rows
                // untouched. When all are already known it returns true without writing, and a
                // failed insert returns false with msg still empty.
                return newProducts.Count == 0 || productRepository.AddProductList(newProducts);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("QueryByBarcodeOrExtCodes:查询商品出错", ex);
                return false;
            }
        }
    }
}
