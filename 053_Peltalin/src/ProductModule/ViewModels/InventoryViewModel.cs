/*
 * Keeps the list of product lines being received into stock, pages it for display, and builds the
 * quantity and price dialogs shown when a product is scanned or a line is edited. The `isInit`
 * constructor runs `InitData`, which loads cashier permissions, prices, products and supplier
 * price ranges. `syncStock` can then refresh local stock from the server before `getHistory`
 * offers to restore an encrypted cache file. A scan goes through `BulidEditDomainViewModel`, then
 * `CompleteEditItemQuantity`, then `BulidInventoryItem`; the summary screen is built from
 * `AllInventoryItems` and written back by `SaveAfterInventorySummary`. `Refresh` recomputes the
 * totals text and the visible page, and a static lock serializes cache file access.
 */
using PosCheckout;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data;
using PeltaLin.POSExternalDeviceServiceFramework;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PosTouch;
using PosTouch.DAL;
using System.Windows.Forms;
using System.IO;
using PeltaLin.UIKit.Controls;
using static PeltaLin.UIKit.Extensions;
using PeltaLin.Infrastructure.Security;
namespace PeltaLin.ProductModule.ViewModels
{
    public class InventoryViewModel : Bindable
    {
        #region 变量
        /// <summary>
        /// Static, so every instance shares it; `SaveTempFile` and `getHistory` take it so the
        /// cache file is not written while it is being read in this process.
        /// </summary>
        private static readonly object lockFile = new object();
        private IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
        private ISupplierRepository supplierRepository = InstanceFactory.Current.GetInstance<ISupplierRepository>();
        /// <summary>
        /// Suppliers with their per-product price ranges, filled once in `InitData`;
        /// `GetProductPrice` searches it before calling the stock-flow service.
        /// </summary>
        List<Supplier> SupplierListWithRange;
        private ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
        /// <summary>
        /// One-based page number shared by the up and down commands and `Refresh`;
        /// `ClearOrderCommand` resets it to 1.
        /// </summary>
        private int PageIndex = 1;
        /// <summary>
        /// Rows per page; `RefreshItems` and `UpCommand` use it to slice `AllInventoryItems`.
        /// </summary>
        public int PageSzie { get; set; } = 10;
        /// <summary>
        /// Only its count is read here: `syncStock` skips the server stock fetch, and the history
        /// load, when it is zero or null.
        /// </summary>
        List<Product> AllProducts = new List<Product>();
        /// <summary>
        /// The full set of lines; `InventoryItems` holds only the current page of it.
        /// `SaveTempFile` writes this list and `getHistory` replaces it.
        /// </summary>
        public ObservableCollection<InventoryItemViewModel> AllInventoryItems { get; set; } = new ObservableCollection<InventoryItemViewModel>();
        /// <summary>
        /// Price records loaded in `InitData`, looked up by `ProductUid` for the last buy price; it
        /// is null if the repository returns null.
        /// </summary>
        List<ProductPrice> productPrices = new List<ProductPrice>();
        private ObservableCollection<InventoryItemViewModel> inventoryItems = new ObservableCollection<InventoryItemViewModel>();
        string inventoryRemark;
        #endregion
        #region 构造函数

        /// <summary>
        /// Leaves permissions false and lists empty; only the other constructor loads data.
        /// </summary>
        public InventoryViewModel()
        {
        }
        /// <summary>
        /// The flag's value is not read; any call to this overload runs `InitData`.
        /// </summary>
        public InventoryViewModel(bool isInit)
        {
            InitData();
        }

        /// <summary>
        /// `invertoryStatus` is stored with the snapshot, and `getHistory` treats -1 as an
        /// interrupted submission and any other value as unfinished work. When the list is empty
        /// nothing is written, so an older cache file stays in place.
        /// </summary>
        public void SaveTempFile(int invertoryStatus)
        {
            try
            {
                if (AllInventoryItems.Count > 0)
                {
                    lock (lockFile)
                    {
                        // `ToList` snapshots the rows under the lock. The timestamp is later shown
                        // in the timeout recovery message.
                        InventoryCache inventoryCache = new InventoryCache
                        {
                            AllInventoryItems = AllInventoryItems.ToList(),
                            InvertoryDateTime = DateTime.Now,
                            InvertoryStatus = invertoryStatus
                        };

                        string json = inventoryCache.ToJson();
                        InventoryCache deserializeObject = json.ToObject<InventoryCache>();
                        // The JSON goes through `AESEncryptBase64String` with
                        // `ModuleMain.InventoryKey`, and `getHistory` reverses it with the
                        // matching decrypt call. `WriteAllText` replaces the whole file each time.
                        string jsonCipher = AESCrypto.AESEncryptBase64String(json, ModuleMain.InventoryKey);
                        File.WriteAllText(ModuleMain.InventoryCachePath, jsonCipher);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so callers cannot tell that the cache was not saved.
                LoggerFactory.GetLogger().Error("InventoryViewModel.SaveTempFile保存临时文件失败", ex);
            }
        }
        #endregion
        #region 属性
        /// <summary>
        /// 单据是否不允许向上重复上行
        /// </summary>
        public bool IsRepeatPAddNewRow
        {
            get
            {
                // True only when the setting is exactly "1" and the industry is apparel or the
                // secondary industry is fashion. When true, weighed or barcode-scale products get
                // a new row per scan instead of being merged into one row.
                string val = ObjectsContainer.GetObject<ISystemSettingRepository>().GetValue(SystemSettingKey.RepeatPAddNewRowInAddInventory, "");
                bool status = val == "1";
                return status && (PosClientContext.IndustryVersion == IndustryVersion.Apparel || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.fashion);
            }
        }
        /// <summary>
        /// 进货价选择
        /// </summary>
        public bool IsSelectBuyPrice { get; set; }
        /// <summary>
        /// 进货价修改
        /// </summary>
        private bool IsEditBuyPrice { get; set; }
        /// <summary>
        /// 新供应链进货价
        /// </summary>
        public bool IsNewSupplyChain { get; set; }
        /// <summary>
        /// 添加新商品
        /// </summary>
        private bool IsAddNewProduct { get; set; }
        /// <summary>
        /// 订单明细是否不可以修改
        /// </summary>
        public bool IsForbidChange { get; set; }
        /// <summary>
        /// 显示库存
        /// </summary>
        private bool IsShowStock { get; set; }
        /// <summary>
        /// 是否已存在多个包装单位
        /// </summary>
        private bool IsExistsProductUnit { get; set; }
        /// <summary>
        /// 由于缓存中没有保存扫码方式，所以添加这个属性用于判断缓存出来新增的明细列表也要考虑是否按扫码方式新增行
        /// </summary>
        public bool ScanMode
        {
            get
            {
                // Read from settings on every access. When it is "1", a scan of a non-weighed
                // product without a quantity starts the dialog at 1.
                return ObjectsContainer.GetObject<ISystemSettingRepository>().EqualsValue(SystemSettingKey.ScanMode, "1");
            }
        }
        /// <summary>
        /// 小字备注,包含商品种类数等信息
        /// </summary>
        public string InventoryRemark
        {
            get
            {
                return inventoryRemark;
            }
            set
            {
                // Raises the change notification so the bound totals text updates.
                inventoryRemark = value;
                RaiseNotifyPropertyChanged("InventoryRemark");
            }
        }
        /// <summary>
        /// 当前进货供应商
        /// </summary>
        public Supplier SelectedSupplier { get; set; }
        /// <summary>
        /// 进货流的供应商唯一
        /// </summary>
        public bool StockFlowSupplierUnique { get; set; }
        /// <summary>
        /// 分页到界面上的数据
        /// </summary>
        public ObservableCollection<InventoryItemViewModel> InventoryItems
        {
            get
            {
                return inventoryItems;
            }
            set
            {
                // `RefreshItems` always assigns a new collection, so the list on screen changes
                // only through this setter's notification.
                inventoryItems = value;
                RaiseNotifyPropertyChanged("InventoryItems");
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // 要放在InitData.因为从这个方法一开始加载的数据就需要进货价
            IsSelectBuyPrice = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.IsSelectBuyPrice, false, 1));
            // Each permission is checked once for the current cashier and kept for the lifetime of
            // this instance.
            IsEditBuyPrice = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.EDITPRICEFORPRODUCTREQUEST, false, 1));
            IsAddNewProduct = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.AddNewProduct, false, 1));
            IsShowStock = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.SHOWSTOCKED, false, 1));
            IsExistsProductUnit = false;
            productPrices = ObjectsContainer.GetObject<IProductPriceRepository>().GetAllProductPrice()?.ToList();
            AllProducts = productRepository.GetPoductList()?.ToList();
            SupplierListWithRange = supplierRepository.GetSupplierListWithRange()?.ToList();
            IUserConfigRepository userConfig = ObjectsContainer.GetObject<IUserConfigRepository>();
            // A config value containing "stockflowin" makes the product's own supplier take
            // priority over the selected supplier in `GetItemSupplieruid`.
            StockFlowSupplierUnique = userConfig.GetValue(UserConfigKeys.PosouttypeVVV).Contains("stockflowin");
            ISystemSettingRepository systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
            // With the new supply chain, `GetProductPrice` skips all price lookups unless the
            // cashier may select buy prices.
            IsNewSupplyChain = systemSettingRepository.NewSupplyChain();
        }
        /// <summary>
        /// Returns false only when `getHistory` restored a cached list. It returns true when there
        /// are no local products (no stock fetch, no history), when the stock update failed (a
        /// message is shown, no history), or when no cache was restored.
        /// </summary>
        public bool syncStock()
        {
            bool canGetHistory = true;
            int proudctCount = AllProducts?.Count ?? 0;
            // When server stock fetching is disabled, it goes straight to the history check.
            if (RequestKeep.AllowGetStock)
            {
                if (proudctCount <= 0)
                {
                    return canGetHistory;
                }
                string msg = "";
                // The stock request and database update run inside `WaitingWorkerThread.Lock`,
                // which shows a waiting dialog. `msg` is captured by the lambda so a server error
                // text can be shown afterwards.
                bool updateRes = WaitingWorkerThread.Lock("正在获取库存", "系统正在处理读取库存数据，请稍后！", new Func<bool>(() =>
                {
                    List<ProductStocks> productStocks = ProductManagerCommon.GetStock(SecurityContext.Account, out msg);
                    if (productStocks != null && productStocks.Count > 0)
                    {
                        Dictionary<long, decimal> ps = new Dictionary<long, decimal>();
                        foreach (ProductStocks productStock in productStocks)
                        {
                            // When the server returns a product twice, the first stock value is
                            // kept and later ones are ignored.
                            if (!ps.ContainsKey(productStock.productUid))
                            {
                                ps.Add(productStock.productUid, productStock.stock);
                            }
                        }
                        // Success depends on the repository update; a null or empty server list
                        // counts as failure.
                        return productRepository.ModifyStockByProductId(ps);
                    }
                    return false;
                }));
                if (updateRes)
                {
                    canGetHistory = getHistory();
                }
                else
                {
                    // Falls back to a generic retry message when the server gave no error text.
                    msg = string.IsNullOrEmpty(msg) ? "库存更新出错，请重新尝试！" : msg;
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                }
            }
            else
            {
                canGetHistory = getHistory();
            }
            return canGetHistory;
        }
        /// <summary>
        /// 从本地临时文件中加载快照信息
        /// </summary>
        public bool getHistory()
        {
            bool canGetHistory = true;
            // With no cache file, it returns true and leaves the current list untouched.
            if (File.Exists(ModuleMain.InventoryCachePath))
            {
                InventoryCache cache;
                // Only the read, decrypt and parse are inside the lock; the dialogs and restore
                // below run outside it.
                lock (lockFile)
                {
                    string jsonCipher = File.ReadAllText(ModuleMain.InventoryCachePath);
                    string json = AESCrypto.AESDecryptBase64String(jsonCipher, ModuleMain.InventoryKey);
                    cache = JsonHelper.ToObject<InventoryCache>(json);
                }
                if (cache != null)
                {
                    ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    bool isInvertoryEmpty = true;
                    if (cache.AllInventoryItems != null && cache.AllInventoryItems.Count > 0)
                    {
                        // Status -1 means the cache was saved by a submission that timed out.
                        // "Skip" clears `InvertoryGlobalUid` and discards the cache. "Retry"
                        // restores the rows and sets `IsForbidChange`, so `CheckEdit` blocks
                        // changes and the summary locks quantity and price.
                        if (cache.InvertoryStatus == -1)
                        {
                            if (AppMessageBox.Show(string.Format("系统检测到在{0} 提交过程超时中断。无法确认是否已提交成功。\r\n请人为云后台确认如已经提交成功,则点‘跳过’,如人为云后台确认未提交,可点‘重试’", cache.InvertoryDateTime.ToString("yyyy-MM-dd HH:mm:ss")), "超时货单数据恢复", "跳过", "重试") == DialogResult.OK)
                            {
                                systemSettingRepository.Set(SystemSettingKey.InvertoryGlobalUid, "", "进货货流全局编号");
                            }
                            else
                            {
                                IsForbidChange = true;
                                canGetHistory = isInvertoryEmpty = false;
                            }
                        }
                        else
                        {
                            // For an ordinary cache, "yes" restores the rows. "No" leaves
                            // `isInvertoryEmpty` true, so the file is deleted below.
                            if (AppMessageBox.Show("是否继续之前的进货？", "恢复进货数据", "是", "否") == DialogResult.OK)
                            {
                                canGetHistory = isInvertoryEmpty = false;
                            }
                        }
                    }
                    else
                    {
                        // A cache with no rows clears the global flow number; the file is then
                        // deleted below.
                        systemSettingRepository.Set(SystemSettingKey.InvertoryGlobalUid, "", "进货货流全局编号");
                    }
                    if (!isInvertoryEmpty)
                    {
                        // Restored rows get their back-reference to this view model, then
                        // `Refresh` rebuilds the totals and the current page.
                        AllInventoryItems = new ObservableCollection<InventoryItemViewModel>(cache.AllInventoryItems);
                        AllInventoryItems.ForEach(t => t.inventoryViewModel = this);
                        Refresh();
                    }
                    else
                    {
                        // Every path that does not restore deletes the file, so the same prompt is
                        // not shown again.
                        File.Delete(ModuleMain.InventoryCachePath);
                    }
                }
            }
            return canGetHistory;
        }
        /// <summary>
        /// 构建明细对象
        /// </summary>
        /// <param name="p"></param>
        /// <param name="item"></param>
        /// <param name="isNew"></param>
        /// <returns></returns>
        public InventoryItemViewModel BulidInventoryItem(Product p, EditDomainItemViewModel item, bool isNew)
        {
            // Returns null for a null product or `uId` 0. Otherwise it either creates a new row
            // (not yet added to `AllInventoryItems`) or updates the existing row with the same
            // `UId`. A null `item` means quantity 0, price 0 and the base unit.
            InventoryItemViewModel inventoryItemViewModel = null;
            if (p == null || p.uId == 0)
            {
                return inventoryItemViewModel;
            }
            decimal quantity = default(decimal);
            decimal buyPrice = default(decimal);
            decimal? giftQuantity = null;
            long unitUid = 0;
            if (item != null)
            {
                quantity = item.Quantity;
                unitUid = item.UnitUid;
                giftQuantity = item.GiftQuantity;
                buyPrice = item.BuyPrice;
            }
            //绑定商品和系统设置是否允许重复上行
            bool isWeighProd = IsRepeatPAddNewRow && (productRepository.IsWeighProduct(p.uId) || Convert.ToBoolean(productRepository.GetProductCommonAttributeByProductUId(p.uId)?.isBarcodeScale));
            if (!isWeighProd)
            {
                // Rows are merged by product `uId`. Repeated-row weighed products skip this
                // lookup, so each scan yields a new row.
                inventoryItemViewModel = AllInventoryItems.FirstOrDefault(T => T.UId == p.uId);
            }
            
            if (inventoryItemViewModel == null)
            {
                inventoryItemViewModel = new InventoryItemViewModel(this);
                inventoryItemViewModel.IsWeighProduct = isWeighProd;//判断是否为称重商品

                inventoryItemViewModel.Barcode = p.barcode;
                inventoryItemViewModel.supplierId = item?.SupplierUid ?? 0;
                inventoryItemViewModel.Supplier = item?.SupplierName;
                inventoryItemViewModel.LastBuyPrice = item?.LastBuyPrice;//上次进货价

                

                // The series is appended to the barcode; for example, barcode "6901" with series
                // "A" shows as "6901-A".
                if (!string.IsNullOrEmpty(p.series))
                {
                    inventoryItemViewModel.Barcode += "-" + p.series;
                }
                Category category = CategoryManager.GetCategoryByUId(p.categoryUId);
                if (category != null)
                {
                    inventoryItemViewModel.Category = category.name;
                    inventoryItemViewModel.CategoryUId = category.uid;
                }
                inventoryItemViewModel.Name = p.name;
                if (!string.IsNullOrEmpty(p.attribute1))
                {
                    // Values "y" or "n" in any case are not copied as a colour; any other
                    // non-empty value is. `attribute2` is treated the same way for `Rule`.
                    switch (p.attribute1.ToLower())
                    {
                        case "y":
                        case "n":
                            break;
                        default:
                            inventoryItemViewModel.Color = p.attribute1;
                            break;
                    }
                }
                if (!string.IsNullOrEmpty(p.attribute2))
                {
                    switch (p.attribute2.ToLower())
                    {
                        case "y":
                        case "n":
                            break;
                        default:
                            inventoryItemViewModel.Rule = p.attribute2;
                            break;
                    }
                }
                inventoryItemViewModel.MaxStock = Convert.ToDecimal(p.maxStock);
                inventoryItemViewModel.MinStock = Convert.ToDecimal(p.minStock);
                inventoryItemViewModel.CustomerPrice = p.customerPrice;
                //非主单位的包装单位增加进货单位的显示
                if (unitUid > 0)
                {
                    inventoryItemViewModel.Unit = item.Unit;
                    inventoryItemViewModel.UnitUId = unitUid;
                }
                else
                {
                    inventoryItemViewModel.Unit = p.baseUnitName;
                    inventoryItemViewModel.UnitUId = p.baseUnit.UId;
                }
                // On these rows `Stock` holds the quantity being received, not stock on hand; when
                // `isNew` it is replaced by the product's own stock value below.
                inventoryItemViewModel.Stock = quantity;
                inventoryItemViewModel.GiftUnitQuantity = giftQuantity;
                inventoryItemViewModel.BuyPrice = buyPrice.ToDecimal();
                inventoryItemViewModel.SellPrice = p.sellPrice.ToDecimal();
                inventoryItemViewModel.UId = p.uId;
                inventoryItemViewModel.Attribute4 = p.attribute4;
                inventoryItemViewModel.Attribute6 = p.attribute6;
                inventoryItemViewModel.ShelfLife = p.shelfLife;
                if (p.productionDate != null)
                {
                    inventoryItemViewModel.ProductionDate = Convert.ToDateTime(p.productionDate).ToString("yyyy-MM-dd");
                }
                // The expiry date is the production date plus `shelfLife` days; for example, a
                // 30-day shelf life gives a date 30 days after production. It is left unset when
                // either value is missing.
                if (p.shelfLife > 0 && !string.IsNullOrEmpty(inventoryItemViewModel.ProductionDate))
                {
                    inventoryItemViewModel.ExpiryDate = p.productionDate?.AddDays(p.shelfLife ?? 0).ToString("yyyy-MM-dd");
                }
                if (isNew)
                {
                    inventoryItemViewModel.IsNew = 1;
                    inventoryItemViewModel.Stock = p.stock;
                }
                else
                {
                    inventoryItemViewModel.IsNew = 0;
                }
                //重复上行的称重商品需要新的规格UID
                if (isWeighProd)
                {
                    // Each repeated weighed row gets its own spec uid, so
                    // `SaveAfterInventorySummary` can match summary rows back by `UId` plus
                    // `RepeatProductSpecUid`.
                    inventoryItemViewModel.RepeatProductSpecUid = UIdGenerator.CreateNew();
                }
            }
            else
            {
                //处理进货单位不为主单位的情况，会造成同一uId的进货单位不一致
                // 已有进货单位，就继续进货，如果要换进货单位，去外面修改单位
                long currentInventoryItemUnitUid = unitUid > 0 ? unitUid : p.baseUnit.UId;
                if (inventoryItemViewModel.UnitUId != currentInventoryItemUnitUid)
                {
                    AppMessageBox.Show(LocalizeExtensions.Localize("无法进货[") + p.name + LocalizeExtensions.Localize("]，已有数量加入列表，须统一商品单位"), FormStartPosition.CenterScreen);
                }
                else
                {
                    // With matching units, the new buy price replaces the old one and quantities
                    // add; for example, 5 already on the row plus 3 scanned gives 8.
                    inventoryItemViewModel.BuyPrice = buyPrice;//刷新进货价
                    inventoryItemViewModel.Stock = inventoryItemViewModel.Stock + quantity;
                }
            }
            // Set on both paths; the summary groups rows through this product's `attribute5`.
            inventoryItemViewModel.BelongProduct = p;
            return inventoryItemViewModel;
        }

        /// <summary>
        /// With `StockFlowSupplierUnique`, the product's own supplier wins and the selected
        /// supplier is the fallback; otherwise the order is reversed. Returns null when neither
        /// gives a uid above 0.
        /// </summary>
        private Supplier GetItemSupplieruid(Product p)
        {
            Supplier supplier = null;
            long supplieruid = 0;
            Supplier selectedSupplier = SelectedSupplier;
            if (StockFlowSupplierUnique)
            {
                if (p.supplierUId > 0)
                {
                    supplieruid = p.supplierUId ?? 0;
                }
                else if (selectedSupplier != null)
                {
                    supplieruid = selectedSupplier.uid;
                }
            }
            else
            {
                if (selectedSupplier != null)
                {
                    supplieruid = selectedSupplier.uid;
                }
                else
                {
                    supplieruid = p.supplierUId ?? 0;
                }
            }
            if (supplieruid > 0)
            {
                supplier = SupplierService.GetSupplierByUId(supplieruid);
            }
            return supplier;
        }
        /// <summary>
        /// 根据供应商和商品获取成本价
        /// </summary>
        /// <param name="product"></param>
        /// <param name="supplierUid"></param>
        /// <param name="buyPrice"></param>
        /// <param name="lastBuyPrice"></param>
        /// <returns></returns>
        private bool GetProductPrice(Product product, long? supplierUid, out decimal buyPrice, out decimal? lastBuyPrice)
        {
            buyPrice = default(decimal);
            lastBuyPrice = null;
            //新供应链总是有价格的就不用获取，选择了进货价的情况下，才强制获取
            if (IsNewSupplyChain && !IsSelectBuyPrice)
            {
                return true;
            }
            SupplierRange supplierRange = null;
            // A null `supplierUid` fails the `> 0` test, so without a supplier it goes straight to
            // the product price branch.
            if (SupplierListWithRange != null && supplierUid > 0 && product != null)
            {
                // The preloaded ranges are searched first. On a miss the service is queried, and
                // its result is not added to `SupplierListWithRange`, so the next miss for this
                // pair queries again.
                var temp = SupplierListWithRange.FirstOrDefault(t => t.SupplierRange != null && t.SupplierRange.SupplierUid == supplierUid && t.SupplierRange.ProductUid == product.uId);
                if (temp?.SupplierRange != null)
                {
                    supplierRange = temp.SupplierRange;
                }
                else
                {
                    string errmsg = "";
                    //在这里会直接调用一次接口方法去获取到供应商和商品的价格关系
                    var results = ObjectsContainer.GetObject<IStockFlowServices>().QueryByProductUidAndSupplierUid(product.uId, supplierUid, out errmsg);
                    if (!string.IsNullOrEmpty(errmsg))
                    {
                        AppMessageBox.Show(LocalizeExtensions.Localize("获取供应商进货价失败：") + errmsg, FormStartPosition.CenterScreen);
                        return false;
                    }
                    if (results != null && results.Count() > 0)
                    {
                        supplierRange = results.FirstOrDefault();
                    }
                }
            }
            if (supplierRange != null)
            {
                //供应商采购价是首先考虑的，无上次进货价与成本价类同同样处理
                if (IsSelectBuyPrice)
                {
                    if (supplierRange.LastBuyPrice != null)
                    {
                        lastBuyPrice = supplierRange.LastBuyPrice.Value.Round(3);
                    }
                    else
                    {
                        var productPrice = productPrices.FirstOrDefault(T => T.ProductUid == product.uId);
                        if (productPrice != null)
                        {
                            lastBuyPrice = productPrice.LastBuyPrice.Round(3);
                        }
                    }
                }
                if (IsSelectBuyPrice && lastBuyPrice != null)
                {
                    buyPrice = lastBuyPrice.Value;
                }
                else
                {
                    if (supplierRange.BuyPrice != null)
                    {
                        buyPrice = supplierRange.BuyPrice.Value.Round(3);
                    }
                    else
                    {
                        buyPrice = product.buyPrice.Round(3);
                    }
                }
            }
            else
            {
                // Without a supplier range, the product price record supplies the last buy price
                // only when buy-price selection is allowed. That value is not rounded here. In
                // every other case the product's `buyPrice` is rounded with `Round(3)`.
                var productPrice = productPrices?.FirstOrDefault(T => T.ProductUid == product.uId);
                if (productPrice != null)
                {
                    if (IsSelectBuyPrice)
                    {
                        lastBuyPrice = productPrice.LastBuyPrice.ToDecimal();
                    }
                    buyPrice = lastBuyPrice ?? product.buyPrice.Round(3);
                }
                else
                {
                    buyPrice = product.buyPrice.Round(3);
                }
            }
            return true;
        }
        /// <summary>
        /// 构建进货的界面
        /// </summary>
        /// <param name="products"></param>
        /// <param name="title"></param>
        /// <param name="weight"></param>
        /// <returns></returns>
        private EditDomainViewModel BulidEditDomainViewModel(List<Product> products, string title, decimal weight, bool isSeriesProduct)
        {
            List<EditDomainItemViewModel> inventoryItems = new List<EditDomainItemViewModel>();
            IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>();
            foreach (Product product in products)
            {
                EditDomainItemViewModel inventoryItem = new EditDomainItemViewModel();
                inventoryItem.ProductUid = product.uId;
                // A series dialog shows only `attribute6`. An empty `attribute6` shows "无"
                // ("none"). Otherwise it shows name plus "-" plus `attribute6`.
                if (isSeriesProduct && !string.IsNullOrEmpty(product.attribute6))
                {
                    inventoryItem.Name = product.attribute6;
                }
                else if (string.IsNullOrEmpty(product.attribute6))
                {
                    inventoryItem.Name = "无";
                }
                else
                {
                    inventoryItem.Name = product.name + "-" + product.attribute6;
                }
                inventoryItem.IsShowBuyPrice = IsSelectBuyPrice || IsNewSupplyChain;
                inventoryItem.IsEditBuyPrice = IsEditBuyPrice || IsNewSupplyChain;
                inventoryItem.IsNewSupplyChain = IsNewSupplyChain;
                inventoryItem.PageType = EditPageType.EditQuantity;
                //包装多单位
                inventoryItem.Units = ProductUnitService.GetProductUnitByProductUId(product.uId, false);
                // Starts with the base unit; an existing row's unit overrides it below, so the
                // dialog matches the unit that `BulidInventoryItem` will require.
                inventoryItem.UnitUid = product.baseUnit.UId;
                Supplier supplier = GetItemSupplieruid(product);
                decimal buyPrice;
                decimal? lastBuyPrice;
                if (!GetProductPrice(product, supplier?.uid, out buyPrice, out lastBuyPrice))
                {
                    return null;
                }
                inventoryItem.LastBuyPrice = lastBuyPrice;
                inventoryItem.BuyPrice = buyPrice;
                inventoryItem.SupplierUid = supplier?.uid ?? 0;
                inventoryItem.SupplierName = supplier?.name;

                // Repeated weighed products start from the current weight alone, because each scan
                // becomes its own row. Only the buy price is copied from the first existing row.
                if (IsRepeatPAddNewRow && (productRepository.IsWeighProduct(product.uId) || Convert.ToBoolean(productRepository.GetProductCommonAttributeByProductUId(product.uId)?.isBarcodeScale)))
                {
                    InventoryItemViewModel item = AllInventoryItems.FirstOrDefault(T => T.UId == product.uId);
                    inventoryItem.Quantity = weight;
                    inventoryItem.GiftQuantity = 0;
                    inventoryItem.SellPrice = Math.Round(product.sellPrice, 2);
                    if (item != null)
                    {
                        inventoryItem.BuyPrice = item.BuyPrice ?? 0;
                    }
                }
                else
                {
                    InventoryItemViewModel item = AllInventoryItems.FirstOrDefault(T => T.UId == product.uId);
                    if (item != null)
                    {
                        inventoryItem.UnitUid = item.UnitUId;
                        inventoryItem.Unit = item.Unit;
                        // For an existing row, the dialog starts at the row's quantity plus the
                        // new amount; for example, 4 on the row plus a scan of 1 shows 5.
                        // `CompleteEditItemQuantity` then stores this total directly.
                        inventoryItem.Quantity = (item.Stock ?? 0) + weight;
                        inventoryItem.GiftQuantity = item.GiftUnitQuantity ?? 0;
                        inventoryItem.SellPrice = item.SellPrice ?? 0;
                        inventoryItem.BuyPrice = item.BuyPrice ?? 0;
                    }
                    else
                    {
                        // A new line starts at `weight`. The sell price uses `Math.Round` to 2
                        // places, which rounds midpoints to even, so 2.345 becomes 2.34.
                        inventoryItem.Quantity = weight;
                        inventoryItem.GiftQuantity = 0;
                        inventoryItem.SellPrice = Math.Round(product.sellPrice, 2);
                    }
                }
                inventoryItems.Add(inventoryItem);
            }
            return new EditDomainViewModel(inventoryItems, EditPageType.EditQuantity, isAddInventory: true)
            {
                Title = string.Format("品名：{0}", title),
                PageType = EditPageType.EditQuantity,
                IsShowBuyPrice = IsSelectBuyPrice || IsNewSupplyChain,
            };
        }

        /// <summary>
        /// 扫码时弹框数量
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public InventoryItemViewModel CompleteEditItemQuantity(EditDomainItemViewModel item)
        {
            InventoryItemViewModel itemvm = null;
            if (item.Quantity > 0 || item.GiftQuantity > 0)
            {
                if (IsRepeatPAddNewRow
                    && (productRepository.IsWeighProduct(item.ProductUid) || Convert.ToBoolean(productRepository.GetProductCommonAttributeByProductUId(item.ProductUid)?.isBarcodeScale)))
                {
                    itemvm = null;
                }
                else
                {
                    itemvm = AllInventoryItems.FirstOrDefault(T => T.UId == item.ProductUid);
                }
                if (itemvm != null)
                {
                    itemvm.BatchNo = item.AddInventoryOptionComponent.BatchNumber;
                    itemvm.ExpiryDate = item.AddInventoryOptionComponent.ExpiryDate.ToString("yyyy-MM-dd");
                    itemvm.ProductionDate = item.AddInventoryOptionComponent.ProductionDate.ToString("yyyy-MM-dd");
                    if (!string.IsNullOrEmpty(item.AddInventoryOptionComponent.ShelfLife))
                    {
                        // `Convert.ToInt64` throws on non-numeric shelf-life text.
                        itemvm.ShelfLife = Convert.ToInt64(item.AddInventoryOptionComponent.ShelfLife);
                    }
                    itemvm.UnitUId = item.UnitUid;
                    //防止咯进货单位变更了，明细中的数量没变更
                    itemvm.Unit = item.Unit;
                    itemvm.Stock = item.Quantity;
                    itemvm.GiftUnitQuantity = item.GiftQuantity;
                    itemvm.BuyPrice = item.BuyPrice;
                }
                else
                {
                    //二次扫码
                    Product p = productRepository.GetProductByUId(item.ProductUid);
                    if (p != null)
                    {
                        itemvm = BulidInventoryItem(p, item, false);
                    }
                }
            }
            return itemvm;
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 根据条码增加进货
        /// </summary>
        /// <returns></returns>
        public EditDomainViewModel BulidEditDomainViewModel(Product p, decimal? qty, bool isBarcodeProduct = false)
        {
            decimal weight = default(decimal);
            EditDomainViewModel inventoryPage = null;
            List<Product> productItems = new List<Product>();
            bool isSyncLifeCycle = (PosClientContext.IndustryVersion == IndustryVersion.Apparel || PosClientContext.IndustryVersion == IndustryVersion.None) && PosClientContext.IsUseProductLifeCycle;
            List<Product> seriesProducts = isBarcodeProduct ? new List<Product> { p } : productRepository.GetSeriesPoductList(p.barcode, p.attribute5, false, false)?.ToList();
            // Any product in the list with an oversized shelf life aborts the scan and returns
            // null.
            if (!CheckProductShelfLife(seriesProducts))
            {
                return inventoryPage;
            }
            bool isContainSeries = !isBarcodeProduct && seriesProducts != null && seriesProducts.Count > 1;
            if (isContainSeries)
            {
                productItems = seriesProducts;
            }
            else
            {
                productItems = new List<Product> { p };
                if (qty == null)
                {
                    if (productRepository.IsWeighProduct(p.uId))
                    {
                        var invitem = AllInventoryItems.FirstOrDefault(T => T.UId == p.uId);
                        string unitName = invitem != null ? invitem.Unit : p.baseUnitName;
                        string errormsg = string.Empty;
                        // The scale reading is requested in the unit of the existing row, or else
                        // the base unit. The call's return value is not checked, so `weight` is
                        // whatever the out parameter receives.
                        InstanceFactory.Current.GetInstance<IScaleManagerService>().TryGetStableWeight(out weight, out errormsg, unitName, 3);
                    }
                    else if (ScanMode)
                    {
                        weight = 1;
                    }
                }
                else
                {
                    weight = qty.Value;
                }
            }
            return BulidEditDomainViewModel(productItems, p.name, weight, isContainSeries);
        }

        /// <summary>
        /// 自定义弹窗确认后，调用该方法生成进货编辑页面
        /// </summary>
        /// <param name="inventoryItemViewModel"></param>
        /// <returns></returns>
        public EditDomainViewModel BulidEditDomainViewModel(InventoryItemViewModel inventoryItemViewModel)
        {
            List<EditDomainItemViewModel> editItems = new List<EditDomainItemViewModel>();
            EditDomainItemViewModel item = new EditDomainItemViewModel()
            {
                ProductUid = inventoryItemViewModel.UId,
                Name = inventoryItemViewModel.Name,
                BuyPrice = inventoryItemViewModel.BuyPrice ?? 0,
                SellPrice = inventoryItemViewModel.SellPrice ?? 0,
                Quantity = inventoryItemViewModel.Stock ?? 0,
                GiftQuantity = inventoryItemViewModel.GiftUnitQuantity ?? 0,
            };
            ProductPrice price = productPrices.FirstOrDefault(T => T.ProductUid == inventoryItemViewModel.UId);
            if (price != null && IsSelectBuyPrice)
            {
                item.LastBuyPrice = price.LastBuyPrice.ToDecimal();
            }
            item.IsShowBuyPrice = IsSelectBuyPrice || IsNewSupplyChain;
            item.IsEditBuyPrice = IsEditBuyPrice || IsNewSupplyChain;
            item.Units = ProductUnitService.GetProductUnitByProductUId(inventoryItemViewModel.UId, false);
            item.UnitUid = inventoryItemViewModel.UnitUId;
            editItems.Add(item);

            return new EditDomainViewModel(editItems, EditPageType.EditQuantity, true)
            {
                Title = string.Format("品名：{0}", inventoryItemViewModel.Name),
                IsShowBuyPrice = IsSelectBuyPrice || IsNewSupplyChain,
                PageType = EditPageType.EditQuantity,
                IsShowKeyboard = GlobalProperty.IsKeyboard,
                IsEidt = true,
                PageTitle = "进货",
            };
        }

        /// <summary>
        /// 检测保质期是否超出正常范围
        /// </summary>
        /// <param name="products"></param>
        /// <returns></returns>
        private bool CheckProductShelfLife(List<Product> products)
        {
            if (products?.Count > 0)
            {
                List<string> errorProductNames = new List<string>();
                foreach (var product in products)
                {
                    //保质期设置过大
                    if (product.shelfLife > 3650)
                    {
                        errorProductNames.Add(product.name);
                    }
                }
                if (errorProductNames.Count > 0)
                {
                    AppMessageBox.Show($"{string.Join("、", errorProductNames)} 商品保质期设置过大，请确认！", FormStartPosition.CenterScreen);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 初始化构建进货汇总界面
        /// </summary>
        /// <returns></returns>
        public AddInventorySummaryViewModel BulidAddInventorySummaryViewModel()
        {
            AddInventorySummaryViewModel viewModel = new AddInventorySummaryViewModel(this);
            // A single batch flag is computed across all rows and copied to every summary row.
            bool IsContainBatchProduct = ProductSettingManager.GetProductsBatchEnable(AllInventoryItems.Select(T => T.UId).ToArray());
            viewModel.IsContainBatchProduct = IsContainBatchProduct;

            //按款式分组构建汇总界面
            List<AddInventorySummaryItemViewModel> inventorySummaryItemViewModels = new List<AddInventorySummaryItemViewModel>();
            viewModel.SelectedSupplier = this.SelectedSupplier;

            foreach (var itemGroup in AllInventoryItems.GroupBy(T => T.BelongProduct.attribute5))
            {
                AddInventorySummaryItemViewModel itemSupplier = new AddInventorySummaryItemViewModel();
                itemSupplier.Items = new List<EditDomainItemViewModel>();

                var productName = "";
                foreach (InventoryItemViewModel item in itemGroup)
                {
                    var p = item.BelongProduct;
                    if (p != null && p.uId > 0)
                    {
                        if (string.IsNullOrEmpty(itemGroup.Key))
                        {
                            itemSupplier = new AddInventorySummaryItemViewModel();
                            itemSupplier.Items = new List<EditDomainItemViewModel>();
                        }
                        productName = item.BelongProduct.name;
                        // The row label joins `attribute6` and the unit; for example, "M" with
                        // unit "box" gives "M/box". When the label is still the localized "无", the
                        // unit alone is used.
                        string attribute6 = LocalizeExtensions.Localize("无");
                        if (!string.IsNullOrEmpty(p.attribute6))
                        {
                            attribute6 = p.attribute6;
                        }
                        if (!string.IsNullOrEmpty(item.Unit))
                        {
                            if (attribute6 != "无")
                            {
                                attribute6 = attribute6 + "/" + item.Unit;
                            }
                            else
                            {
                                attribute6 = item.Unit;
                            }
                        }
                        EditDomainItemViewModel editItem = new EditDomainItemViewModel()
                        {
                            ProductUid = p.uId,
                            Name = attribute6,
                            IsShowBuyPrice = IsSelectBuyPrice || IsNewSupplyChain,
                            SellPrice = p.sellPrice,
                            BuyPrice = item.BuyPrice ?? 0,
                            Quantity = item.Stock ?? 0,
                            GiftQuantity = item.GiftUnitQuantity ?? 0,
                            Product = p,
                            SupplierUid = item.supplierId,
                            SupplierName = item.Supplier,
                            IsEditBuyPrice = IsEditBuyPrice || IsNewSupplyChain,
                            PageType = EditPageType.EditQuantity,
                            //汇总界面左右切换的时候需要一些额外的商品信息
                            IsContainBatchProduct = IsContainBatchProduct,
                            RefreshSummaryTotalInfo = viewModel.RefreshTotalInfo,
                            RefreshOtherRepeatPInfo = viewModel.RefreshOtherRepeatPInfo,
                            RepeatProductSpecUid = item.RepeatProductSpecUid,
                            IsNewSupplyChain = IsNewSupplyChain,
                        };
                        // In retry mode after a timed-out submission, quantity and buy price are
                        // locked in the summary.
                        if (IsForbidChange)
                        {
                            editItem.IsQuantityEnable = false;
                            editItem.IsEditBuyPrice = false;
                        }
                        editItem.AddInventoryOptionComponent = new AddInventoryOptionComponentViewModel();
                        editItem.AddInventoryOptionComponent.BatchNumber = item.BatchNo;
                        // Dates that are empty or fail to parse leave the option component's own
                        // defaults.
                        if (!string.IsNullOrEmpty(item.ProductionDate) && DateTime.TryParse(item.ProductionDate, out DateTime pdate))
                        {
                            editItem.AddInventoryOptionComponent.ProductionDate = pdate;
                        }
                        if (!string.IsNullOrEmpty(item.ExpiryDate) && DateTime.TryParse(item.ExpiryDate, out DateTime edate))
                        {
                            editItem.AddInventoryOptionComponent.ExpiryDate = edate;
                        }

                        itemSupplier.Items.Add(editItem);

                        //如果按商品汇总
                        if (string.IsNullOrEmpty(itemGroup.Key))
                        {
                            itemSupplier.ProductName = productName;

                            if (itemSupplier.Items != null && itemSupplier.Items.Count > 0)
                            {
                                inventorySummaryItemViewModels.Add(itemSupplier);
                            }
                        }
                    }
                }
                if (!string.IsNullOrEmpty(itemGroup.Key))
                {
                    itemSupplier.ProductName = productName;

                    if (itemSupplier.Items != null && itemSupplier.Items.Count > 0)
                    {
                        inventorySummaryItemViewModels.Add(itemSupplier);
                    }
                }

                viewModel.Items = new List<AddInventorySummaryItemViewModel>();
                viewModel.Items.AddRange(inventorySummaryItemViewModels);
                viewModel.IsShowBuyPrice = IsSelectBuyPrice || IsNewSupplyChain;
                viewModel.RefreshTotalInfo();
            }
            return viewModel;
        }
        /// <summary>
        /// 保存进货汇总后的数据
        /// </summary>
        /// <param name="summary"></param>
        public void SaveAfterInventorySummary(AddInventorySummaryViewModel summary)
        {
            // Summary rows are matched back by `UId` and `RepeatProductSpecUid`, so each repeated
            // weighed row updates its own line. Rows where both quantities are 0 or less leave the
            // line unchanged rather than removing it. `Refresh` then updates the totals and page.
            foreach (var itemSummary in summary.Items)
            {
                foreach (var summaryItem in itemSummary.Items)
                {
                    InventoryItemViewModel item = AllInventoryItems.FirstOrDefault(T => T.UId == summaryItem.ProductUid && T.RepeatProductSpecUid == summaryItem.RepeatProductSpecUid);
                    if (item != null)
                    {
                        if (summaryItem.Quantity > 0 || summaryItem.GiftQuantity > 0)
                        {
                            item.Stock = summaryItem.Quantity;
                            item.GiftUnitQuantity = summaryItem.GiftQuantity;
                            //此处Item的进货价和供应商信息只能通过Summary方法来重置修改，因为该方法没有需弹窗输入
                            item.supplierId = summaryItem.SupplierUid;
                            //进货数量、进货价变更后保存其中的批次号、生产日期、有效期
                            item.BatchNo = summaryItem.AddInventoryOptionComponent.BatchNumber;
                            item.ProductionDate = summaryItem.AddInventoryOptionComponent.ProductionDate.ToString("yyyy-MM-dd");
                            item.ExpiryDate = summaryItem.AddInventoryOptionComponent.ExpiryDate.ToString("yyyy-MM-dd");
                            item.BuyPrice = summaryItem.BuyPrice;
                        }
                    }
                }
            }
            Refresh();
        }
        #endregion
        #region 事件命令
        public IViewCommand ClearOrderCommand
        {
            get
            {
                // Each `get` creates a new command. `CheckEdit` blocks clearing in retry mode;
                // otherwise the list, the page number and the cache file are reset, and a delete
                // failure is only logged.
                return new ActionCommand((obj) =>
                {
                    if (!CheckEdit())
                    {
                        return;
                    }
                    PageIndex = 1;
                    AllInventoryItems.Clear();
                    Refresh();
                    try
                    {
                        if (File.Exists(ModuleMain.InventoryCachePath))
                        {
                            File.Delete(ModuleMain.InventoryCachePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("删除进货缓存出错：", ex);
                    }
                });
            }
        }

        public IViewCommand UpCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Moves forward only when rows remain past the current page; for example, page
                    // 2 with size 10 covers 20 rows, and 20 < 25 moves to page 3 showing rows
                    // 21–25.
                    int total_Count = PageIndex * PageSzie;
                    int items_Count = AllInventoryItems.Count();
                    if (total_Count < items_Count)
                    {
                        PageIndex++;
                        RefreshItems(PageIndex);
                    }
                });
            }
        }

        public IViewCommand DownCommand
        {
            get
            {
                return new ActionCommand((obj) =>
                {
                    // Moves back one page and stops at page 1.
                    if (PageIndex > 1)
                    {
                        PageIndex--;
                        RefreshItems(PageIndex);
                    }
                });
            }
        }
        #endregion
        #region 局部刷新
        /// <summary>
        /// Page 1 takes the first `PageSzie` rows; page n skips (n-1)×`PageSzie`. A page past the
        /// end yields an empty collection.
        /// </summary>
        private void RefreshItems(int pageIndex)
        {
            IEnumerable<InventoryItemViewModel> items;
            if (pageIndex > 1)
            {
                items = AllInventoryItems.Skip((pageIndex - 1) * PageSzie).Take(PageSzie);
                InventoryItems = new ObservableCollection<InventoryItemViewModel>(items);
            }
            else
            {
                items = AllInventoryItems.Take(PageSzie);
                InventoryItems = new ObservableCollection<InventoryItemViewModel>(items);
            }
        }

        /// <summary>
        /// The total kind count is the number of rows, so repeated weighed rows each count.
        /// Quantity and gift totals sum the nullable values as 0; for example, rows of 3 and 2.5
        /// give 5.5. The current `PageIndex` is kept when the visible page is rebuilt.
        /// </summary>
        public void Refresh()
        {
            int totalKind = 0;
            decimal totalStockQuantity = 0;
            decimal totalGift = 0;
            if (AllInventoryItems != null && AllInventoryItems.Count > 0)
            {
                totalKind = AllInventoryItems.Count;
                totalStockQuantity = AllInventoryItems.Sum(t => t.Stock ?? 0);
                totalGift = AllInventoryItems.Sum(r => r.GiftUnitQuantity ?? 0);
            }
            InventoryRemark = string.Format("共 {0} 款 "
            + "; "
            + " 进货量: {1} "
            + "; "
            + " 赠送量: {2}"
             , totalKind, totalStockQuantity, totalGift);
            //局部刷新
            RefreshItems(PageIndex);
        }

        /// <summary>
        /// Returns false with an alert while `IsForbidChange` is set, which happens only when
        /// `getHistory` restores a timed-out submission for retry.
        /// </summary>
        public bool CheckEdit()
        {
            if (IsForbidChange)
            {
                InstanceFactory.Current.GetInstance<IMessageController>().Alert("当前处于历史订单重试提交界面，不可修改明细!");
                return false;
            }
            return true;
        }
        #endregion
    }
}
