/*
 * Backs a product search window. On construction it copies the caller's SearchProductF5Param
 * options into properties, reads which grid columns to show, may refresh stock from the server,
 * and prepares a 500 ms DispatcherTimer. Each change to InputKey restarts that timer, and when it
 * fires SearchCommand builds a SQL filter and query options from the copied flags, fetches
 * matching Product rows through ProductService, and adds and reorders rows per industry. The rows
 * are then converted to SProduct for CurrentProductList, with a summary in BottomMessage.
 * CurrentProducts keeps the raw rows of the last search so AddToReturn can map selected grid rows
 * back to them, and Dispose turns later ticks and commands into no-ops.
 */
namespace PeltaLin.ProductModule
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;
    using PeltaLin.Core;
    using PeltaLin.Domain;
    using PeltaLin.Domain.Events;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Services;
    using PeltaLin.Infrastructure;
    using PeltaLin.PluginManage;
    using PeltaLin.ProductModule.Models;
    using PeltaLin.ProductModule.Views;
    using PeltaLin.UIKit;
    using PeltaLin.UIKit.Controls;
    using PosTouch;
    using PosTouch.DAL;
    using MessageBox = PeltaLin.UIKit.Controls.MessageBox;

    /// <summary>
    /// 搜索商品页面ViewModel
    /// </summary>
    public class SearchProductPageViewModel : Bindable, IDisposable
    {
        /// <summary>
        /// dispatcherTimer
        /// </summary>
        private DispatcherTimer timer;

        /// <summary>
        /// Product uIds removed from every result list in SetProductDataSource; built once in the
        /// constructor and empty when the caller passes none.
        /// </summary>
        private HashSet<long> limitProductUids;

        /// <summary>
        /// 是否被Dispose
        /// </summary>
        private bool isDisposed = false;

        /// <summary>
        /// 全部产品颜色
        /// </summary>
        private List<ProductColorSize> allProductColorSize;
        /// <summary>
        /// Copied from PosClientContext.IsUseMultiColorSize in LoadData and passed to the search
        /// query as IsOrder.
        /// </summary>
        private bool isClothing;

        /// <summary>
        /// CurrentProducts
        /// </summary>
        private List<Product> CurrentProducts = null;

        /// <summary>
        /// Backing field for the bound grid source; each search replaces it with a new collection
        /// instead of editing it in place.
        /// </summary>
        private ObservableCollection<SProduct> currentProductList = null;

        private string confirmDisplayName;
        private string titleString;
        private string specDisplayName;
        private string attr1DisplayName;
        private string attr2DisplayName;
        private string inputKey = null;
        private string bottomMessage;
        private bool isMotherAndBabyOrApparel;

        private bool isShowProductImage;

        private bool isShowBarcode;

        private bool isShowAttr6;

        private bool isShowAttr4;

        private bool isShowAttr1;

        private bool isShowAttr2;

        private bool isShowPrice;

        private bool isShowStock;

        private bool isShowStockPosition;

        private bool isShowDepositCount;

        /// <summary>
        /// 对应的View
        /// </summary>
        internal Window window { get; set; }
        /// <summary>
        /// Set only by ShowStockSyncFailed, so the caller can tell that the stock refresh run from
        /// the constructor failed.
        /// </summary>
        internal bool IsLoadDataFailed { get; private set; }
        /// <summary>
        /// Deposit quantity per product uId. LoadData fills it only for the yogurt-shop industry or
        /// when the force-show setting is "1", and ConvertToSProduct reads it under the same
        /// condition; otherwise it stays empty.
        /// </summary>
        Dictionary<long, decimal> dicProductDeposit = new Dictionary<long, decimal> { };

        #region 属性

        /// <summary>
        /// 屏蔽含有"1","3"餐厅套餐商品二层列表
        /// </summary>
        public bool IsFilterAttribute9 { get; set; } = true;// 餐厅、理发套餐和系列款属性产品如何展示列表问题

        /// <summary>
        /// 构造函数
        /// </summary>
        public SearchProductPageViewModel(SearchProductF5Param productF5Param)
        {
            // A null list from the caller becomes an empty set, so SetProductDataSource can test
            // Count without a null check.
            limitProductUids = productF5Param.LimitProductUids == null ? new HashSet<long>() : new HashSet<long>(productF5Param.LimitProductUids);

            CurrBarCode = productF5Param.CurrBarCode;
            CurrUid = productF5Param.CurrUid;
            NotSelectHideProduct = productF5Param.NotSelectHideProduct;
            IsCategoryHideFromClient = productF5Param.IsCategoryHideFromClient;
            FormTitle = productF5Param.FormTitle;
            ParentFormFlag = productF5Param.ParentFormFlag;
            IsMainForm = productF5Param.IsMainForm;          //判断是否是 收银页面 的搜索商品窗体： toenable
            IsFilterAttribute9 = productF5Param.IsFilterAttribute9;
            IsProductOrderByBarcode = productF5Param.IsProductOrderByBarcode;
            IsAppointment = productF5Param.IsAppointment;
            FilterStockFlowOutReturn = productF5Param.FilterStockFlowOutReturn;
            EnableLimitProductAuth = productF5Param.EnableLimitProductAuth;
            IsHideFromOrder = productF5Param.IsHideFromOrder;
            //代客下单/送货单 过滤逆向保质期组合商品
            ExcludeStopSupplyProduct = productF5Param.ExcludeStopSupplyProduct;//代客下单/送货单 过滤逆向保质期组合商品
            IsFilterCaseProduct = productF5Param.IsFilterCaseProduct;
            // Without a caller-supplied key, stock visibility is checked against the SHOWSTOCKED
            // cashier permission.
            StockColumnAuthKey = productF5Param.StockColumnAuthKey ?? CashierAuthKey.SHOWSTOCKED;
            LimitNotSameSellPrice = productF5Param.LimitNotSameSellPrice;

            // Column flags must be read before LoadData. LoadData may force IsShowStock back to
            // false when the cashier lacks stock permission, and it decides on the stock sync from
            // IsShowStock.
            this.RefreshShowColumn(""); //获取配置
            LoadData();


        }

        private void LoadData()
        {
            // The permission is checked once per window. IsAllowShowStock later decides both the
            // stock text in ConvertToSProduct ("**" when denied) and whether showMsg sums stock.
            IsAllowShowStock = ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(this.StockColumnAuthKey, false));
            if (!IsAllowShowStock)
            {
                IsShowStock = false;
            }
            isClothing = PosClientContext.IsUseMultiColorSize;
            TitleString = "搜索商品".Localize();
            // ParentFormFlag 4 labels the confirm button as a plain confirm; every other flag
            // value uses the add label.
            ConfirmDisplayName = ParentFormFlag == 4 ? "确定".Localize() : "加入".Localize();
            // check the form title 
            if (!String.IsNullOrEmpty(FormTitle))
            {
                TitleString = FormTitle;
            }

            // 从服务器获取库存数量
            if (IsAllowShowStock && IsShowStock)
            {
                // The remote refresh runs only when the stock column is both permitted and
                // enabled; a failure shows a message and closes the window if one is assigned.
                SyncStock();
            }
            
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            // 酸奶版默认显示套餐数量，其它行业不显示
            if (PosClientContext.IndustryVersion == IndustryVersion.酸奶店 ||
                userConfigRepository.EqualsValue(UserConfigKeys.强制显示套餐明细数量, "1"))
            {
                var bll = ObjectsContainer.GetObject<IProductDepositServices>();
                // Deposit counts are loaded once per window and reused for every search.
                dicProductDeposit = bll.CountDepositQuantity();
            }
            if (PosClientContext.IndustryVersion == IndustryVersion.Apparel)
            {
                IProductColorSizeRepository rep = ObjectsContainer.GetObject<IProductColorSizeRepository>();
                // Colour and size definitions are loaded only for Apparel. SetProductDataSource
                // sorts by their orderNumber and tolerates the null left here for other
                // industries.
                allProductColorSize = rep.GetProductColorSizeList();
            }
            if (PosClientContext.IndustryVersion == IndustryVersion.汽车经销 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.纹身)
            {
                SpecDisplayName = "规格/单位".Localize();
            }
            else
            {
                SpecDisplayName = "规格".Localize();
            }

            Attr1DisplayName = "颜色".Localize();

            // Mother-and-baby stores under SmartRetail label the second attribute column as
            // capacity; all others keep size.
            Attr2DisplayName = PosClientContext.IndustryVersion == IndustryVersion.SmartRetail && PosClientContext.SecondIndustryVersion == SecondIndustryVersion.MotherAndBabyMonopoly
                ? "容量".Localize()
                : "尺码".Localize();
            RefreshShowSettingColumn();

            if (!string.IsNullOrEmpty(CurrBarCode))
            {
                // A barcode handed in by the caller becomes the initial key. Writing the field
                // directly skips the InputKey setter, so the timer is started explicitly below.
                inputKey = CurrBarCode;
            }
            // A Background-priority timer on the application dispatcher, so Tick runs on the UI
            // thread; the 500 ms interval is the delay between the last key change and the search.
            timer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher)
            {
                Interval = TimeSpan.FromMilliseconds(500)
            };
            timer.Tick += Timer_Tick;
            if (!String.IsNullOrEmpty(inputKey))
            {
                // With a preset barcode, the first search runs 500 ms after construction without
                // any user input.
                timer.Start();
            }
        }
        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // A tick queued before Dispose can still arrive; this flag turns it into a no-op.
            if (!this.isDisposed)
            {
                // SearchCommand stops the timer itself, so each countdown produces exactly one
                // search.
                this.SearchCommand.Execute(null);
            }
        }

        /// <summary>
        /// ProductList
        /// </summary>
        public ObservableCollection<SProduct> CurrentProductList
        {
            get
            {
                return currentProductList;
            }

            set
            {
                
                currentProductList = value;
                this.RaiseNotifyPropertyChanged("CurrentProductList");
                
            }
        }
        /// <summary>
        /// The system:ConfirmDisplayName.
        /// </summary>
        public string ConfirmDisplayName
        {
            get
            {
                return confirmDisplayName;
            }

            set
            {
                confirmDisplayName = value;
                this.RaiseNotifyPropertyChanged("ConfirmDisplayName");
            }
        }

        /// <summary>
        /// The system:TitleString.
        /// </summary>
        public string TitleString
        {
            get
            {
                return titleString;
            }

            set
            {
                titleString = value;
                this.RaiseNotifyPropertyChanged("TitleString");
            }
        }

        /// <summary>
        /// The system:SpecDisplayName.
        /// </summary>
        public string SpecDisplayName
        {
            get
            {
                return specDisplayName;
            }

            set
            {
                specDisplayName = value;
                this.RaiseNotifyPropertyChanged("SpecDisplayName");
            }
        }

        /// <summary>
        /// The system:Attr1DisplayName.
        /// </summary>
        public string Attr1DisplayName
        {
            get
            {
                return attr1DisplayName;
            }

            set
            {
                attr1DisplayName = value;
                this.RaiseNotifyPropertyChanged("Attr1DisplayName");
            }
        }

        /// <summary>
        /// The system:Attr2DisplayName.
        /// </summary>
        public string Attr2DisplayName
        {
            get
            {
                return attr2DisplayName;
            }

            set
            {
                attr2DisplayName = value;
                this.RaiseNotifyPropertyChanged("Attr2DisplayName");
            }
        }

        /// <summary>
        /// 查询关键字
        /// </summary>
        public string InputKey
        {
            get
            {
                return inputKey;
            }
            set
            {
                // Assigning the same text again neither restarts the timer nor raises a change
                // notification.
                if (inputKey == value)
                    return;
                inputKey = value;
                // 操作系列号调用此处
                if (timer != null && !isDisposed)
                {
                    // Stop followed by Start restarts the 500 ms countdown. Typing "a" then "b"
                    // quickly fires one search for "ab" instead of one for "a" and another for
                    // "ab".
                    timer.Stop();
                    timer.Start();
                }
                this.RaiseNotifyPropertyChanged("InputKey");
            }
        }

        /// <summary>
        /// Message
        /// </summary>
        public string BottomMessage
        {
            get
            {
                return bottomMessage;
            }

            set
            {
                bottomMessage = value;
                this.RaiseNotifyPropertyChanged("BottomMessage");
            }
        }

        /// <summary>
        /// 母婴店 或者 服装
        /// </summary>
        public bool IsMotherAndBabyOrApparel
        {
            get { return isMotherAndBabyOrApparel; }
            set
            {
                isMotherAndBabyOrApparel = value;
                RaiseNotifyPropertyChanged("IsMotherAndBabyOrApparel");
            }
        }

        public bool IsShowProductImage
        {
            get { return isShowProductImage; }
            set
            {
                isShowProductImage = value;
                RaiseNotifyPropertyChanged("IsShowProductImage");
            }
        }

        public bool IsShowBarcode
        {
            get { return isShowBarcode; }
            set
            {
                isShowBarcode = value;
                RaiseNotifyPropertyChanged("IsShowBarcode");
            }
        }

        public bool IsShowAttr6
        {
            get { return isShowAttr6; }
            set
            {
                isShowAttr6 = value;
                RaiseNotifyPropertyChanged("IsShowAttr6");
            }
        }

        public bool IsShowAttr4
        {
            get { return isShowAttr4; }
            set
            {
                isShowAttr4 = value;
                RaiseNotifyPropertyChanged("IsShowAttr4");
            }
        }

        public bool IsShowAttr1
        {
            get { return isShowAttr1; }
            set
            {
                isShowAttr1 = value;
                RaiseNotifyPropertyChanged("IsShowAttr1");
            }
        }

        public bool IsShowAttr2
        {
            get { return isShowAttr2; }
            set
            {
                isShowAttr2 = value;
                RaiseNotifyPropertyChanged("IsShowAttr2");
            }
        }

        public bool IsShowPrice
        {
            get { return isShowPrice; }
            set
            {
                isShowPrice = value;
                RaiseNotifyPropertyChanged("IsShowPrice");
            }
        }

        public bool IsShowStock
        {
            get { return isShowStock; }
            set
            {
                isShowStock = value;
                RaiseNotifyPropertyChanged("IsShowStock");
            }
        }

        public bool IsShowStockPosition
        {
            get { return isShowStockPosition; }
            set
            {
                isShowStockPosition = value;
                RaiseNotifyPropertyChanged("IsShowStockPosition");
            }
        }

        public bool IsShowDepositCount
        {
            get { return isShowDepositCount; }
            set
            {
                isShowDepositCount = value;
                RaiseNotifyPropertyChanged("IsShowDepositCount");
            }
        }

        /// <summary>
        /// Applies a ten-character flag string in which a '1' at position N shows the column
        /// assigned below. A non-empty settingValue is applied directly. An empty one reads the
        /// stored system setting, with RefreshShowColumnGetDefault() as the fallback value.
        /// Example: "1100000100" shows image, barcode and stock only.
        /// </summary>
        public void RefreshShowColumn(string settingValue = "")
        {
            string showSettingValue = "";
            if (string.IsNullOrEmpty(settingValue))
            {
                ISystemSettingRepository repo = ObjectsContainer.GetObject<ISystemSettingRepository>();
                showSettingValue = repo.GetValue(SystemSettingKey.商品搜索页面展示字段, RefreshShowColumnGetDefault());
            }
            else
            {
                showSettingValue = settingValue;
            }
            IsShowProductImage = CheckColumnVisiable(showSettingValue, 0);
            IsShowBarcode = CheckColumnVisiable(showSettingValue, 1);
            IsShowAttr4 = CheckColumnVisiable(showSettingValue, 2);
            IsShowAttr6 = CheckColumnVisiable(showSettingValue, 3);
            IsShowAttr1 = CheckColumnVisiable(showSettingValue, 4);
            IsShowAttr2 = CheckColumnVisiable(showSettingValue, 5);
            IsShowPrice = CheckColumnVisiable(showSettingValue, 6);
            IsShowStock = CheckColumnVisiable(showSettingValue, 7);
            IsShowStockPosition = CheckColumnVisiable(showSettingValue, 8);
            IsShowDepositCount = CheckColumnVisiable(showSettingValue, 9);
        }
        /// <summary>
        /// Returns true only when the character at index equals equalsValue. Null, empty or
        /// too-short strings hide the column, so "11" with index 5 yields false.
        /// </summary>
        private bool CheckColumnVisiable(string setting, int index, char equalsValue = '1')
        {
            if (string.IsNullOrEmpty(setting))
            {
                return false;
            }
            else
            {
                if (setting.Length <= index)
                {
                    return false;
                }
                else
                {
                    return setting[index] == equalsValue;
                }
            }
        }
        /// <summary>
        /// Starts from "1111001101": image, barcode, attr4, attr6, price, stock and deposit count
        /// on; attr1, attr2 and stock position off. Position 9 is then set to '1' for the yogurt
        /// shop or when the force-show setting is "1", else '0'. So the yogurt shop gets
        /// "1100001101", and a default store without the setting gets "1111001100". SmartRetail
        /// mother-and-baby with the setting gets "1110111101".
        /// </summary>
        public string RefreshShowColumnGetDefault()
        {
            char[] setting = "1111001101".ToCharArray();
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.SmartRetail:
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.MotherAndBabyMonopoly)
                    {
                        setting[3] = '0';
                        setting[4] = '1';
                        setting[5] = '1';
                    }
                    break;
                case IndustryVersion.酸奶店:
                    setting[2] = '0';
                    setting[3] = '0';
                    break;
                case IndustryVersion.汽车经销:
                    //直接使用默认值 "1111001101"
                    break;
                default:
                    //直接使用默认值 "1111001101"
                    break;
            }
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();

            bool enbale = PosClientContext.IndustryVersion == IndustryVersion.酸奶店 ||
                userConfigRepository.EqualsValue(UserConfigKeys.强制显示套餐明细数量, "1");
            setting[9] = enbale ? '1' : '0';
            return new string(setting);

        }
        public ShowSettingColumnViewModel VisibilityViewModel { get; set; }
        /// <summary>
        /// Creates a fresh ShowSettingColumnViewModel each call; only the yogurt shop hides the
        /// stock position column through it.
        /// </summary>
        private void RefreshShowSettingColumn()
        {
            VisibilityViewModel = new ShowSettingColumnViewModel();
            switch (PosClientContext.IndustryVersion)
            {
                case IndustryVersion.酸奶店:
                    VisibilityViewModel.IsHideStockPosition = true;
                    break;
                default:
                    break;
            }
        }
        #endregion


        #region 命令列表

        /// <summary>
        /// 搜索命令
        /// </summary>
        public IViewCommand SearchCommand
        {
            get
            {
                // Each get creates a new ActionCommand, so the view and Timer_Tick run separate
                // but equivalent instances that share this object's state.
                return new ActionCommand(obj =>
                {
                    if(isDisposed)
                    {
                        return;
                    }
                    // 关键词变化，立刻停止计时器
                    if (timer != null)
                    {
                        timer.Stop();
                    }
                    // Passing the string "More" as the command parameter turns CanPrecision off in
                    // the query below; any other parameter, including null from Timer_Tick, keeps
                    // it on.
                    bool isCanPrecision = (obj is string && obj.ToString() == "More");
                    if (!string.IsNullOrEmpty(inputKey))
                    {
                        CurrentProducts = new List<Product>();
                        string strWhere = string.Empty;
                        if (IsFilterAttribute9)
                        {
                            strWhere = " IFNULL(attribute9,0) Not In('1','3') "; //屏蔽餐厅套餐类型 2回查SQL  attribute9 1表示餐厅套餐商品、3表示美容理发类型的套餐商品
                        }

                        if (IsFilterCaseProduct)
                        {
                            // Fragments start and end with a space, so joining them with a bare
                            // "And" gives e.g. " IFNULL(attribute9,0) Not In('1','3') And
                            // IFNULL(isCaseProduct, 0) <> 1 ".
                            strWhere += (string.IsNullOrEmpty(strWhere) ? string.Empty : "And") + " IFNULL(isCaseProduct, 0) <> 1 ";
                        }
                        var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                        // Only a non-appointment search opened with ParentFormFlag 0 drops
                        // products whose noStock flag is set; empty or 0 passes.
                        if (!IsAppointment && ParentFormFlag == 0)
                        {
                            strWhere += (string.IsNullOrEmpty(strWhere) ? string.Empty : "And") + " (ifnull(noStock,'')=='' or noStock==0) ";
                        }
                        // ParentFormFlag 6 limits results to 7-character barcodes, or 7- or
                        // 5-character ones when the fresh identification code service reports the
                        // code as open.
                        if (ParentFormFlag == 6)
                        {
                            var freshIdentificationCodeService = ObjectsContainer.GetObject<IFreshIdentificationCodeService>();
                            //判断半称重码是否开启:集齐半称重码也是七位
                            var tempWherStr = freshIdentificationCodeService.IsOpenIdentificationCode() ?
                                " (length(p1.barcode) = 7 or length(p1.barcode) = 5) " :
                                " length(p1.barcode) = 7 ";
                            strWhere += (string.IsNullOrEmpty(strWhere) ? string.Empty : "And") + tempWherStr;
                        }

                        // These three second-industry versions share a smaller cap: the query asks
                        // for 101 rows, so getting more than 100 shows the cap was reached.
                        bool isFuck = PosClientContext.SecondIndustryVersion == SecondIndustryVersion.婚纱 || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.礼服 ||  PosClientContext.SecondIndustryVersion == SecondIndustryVersion.摄影写真;
                        var productMatchingQuery =
                            new ProductMatchingQuery
                            {
                                IsOrder = isClothing,
                                IsHide = NotSelectHideProduct,
                                IsAppointment = IsAppointment,
                                SqlWhere = strWhere,
                                CanPrecision = !isCanPrecision,
                                //应产品需求，查询数量多了就提示用户，否则返回的500条数据有可能都不是要的
                                MaxQueryCount = isFuck ? 101 : 500,
                                FilterStockFlowOutReturn = FilterStockFlowOutReturn,
                                LimitProductAuth = EnableLimitProductAuth,
                                IsHideFromOrder = this.IsHideFromOrder,
                                ExcludeStopSupplyProduct = this.ExcludeStopSupplyProduct,
                            };
                           
                        // With fuzzy matching on, IsCategoryHideFromClient is not passed, so the
                        // category hide flag only affects non-fuzzy searches.
                        if (userConfigRepository.EqualsValue(UserConfigKeys.搜索商品模糊匹配, "1"))
                        {
                            productMatchingQuery.FuzzyMatching = true;
                        }
                        else
                        {
                            productMatchingQuery.IsCategoryHideFromClient = this.IsCategoryHideFromClient;
                        }
                        CurrentProducts = ProductService.GetProductMatching(inputKey, productMatchingQuery);
                        // Dropping the row at index 100 leaves 100 rows when the query returned
                        // its 101-row cap, and the user is told only the first 100 are shown.
                        if (isFuck && CurrentProducts.Count > 100)
                        {
                            CurrentProducts.RemoveAt(100);
                            MessageBox.OKShow(window, "最多展示前100个".Localize());
                        }
                        // In the cashier window with tag V2 on, only products in the cashier tag
                        // group remain. A null lookup result empties the list, because the
                        // comparison with true then fails for every row.
                        if (userConfigRepository.EqualsValue(UserConfigKeys.开启标签V2, "1") && IsMainForm)
                        {
                            var tagMappingService = ObjectsContainer.GetObject<IProductTagMappingRepository>();
                            var productIds = CurrentProducts.Select(o => o.uId);
                            var TagUids = tagMappingService.CheckProductInTagGroup(productIds.ToArray(), "收银标签".Localize());
                            CurrentProducts = CurrentProducts.Where(o => TagUids?.Contains(o.uId) == true).ToList();
                        }
                        // When exactly one product is found, its attribute9 is "5" and
                        // DictCaseProduct has an entry for it, the linked caseItemProductUid
                        // product is appended. This happens only if that product exists and has
                        // enable equal to 1.
                        if (IsMainForm && userConfigRepository.EqualsValue(UserConfigKeys.收银扫套装显示子件, "1")
                            && CurrentProducts.Count == 1)
                        {
                            // 新增: 扫描'套装'类型商品条码时,将其子件添加到搜索商品
                            var scanResult = CurrentProducts[0];
                            var repository = ObjectsContainer.GetObject<IProductRepository>();
                            if (scanResult.attribute9 == "5" && CaseProductItemForRetailManagerEx.DictCaseProduct.ContainsKey(scanResult.uId))
                            {
                                var caseProductUId = CaseProductItemForRetailManagerEx.DictCaseProduct[scanResult.uId].caseItemProductUid;
                                var caseProduct = repository.GetProductByUId(caseProductUId);
                                // 启用的'套装'商品
                                if (caseProduct?.enable == 1)
                                {
                                    CurrentProducts.Add(caseProduct);
                                }
                            }
                        }

                        // 扫描产品Barcode后自动置顶上层产品
                        if (PosClientContext.IndustryVersion == IndustryVersion.酸奶店
                            // 产品条码搜索，条码或者上层产品具有唯一性，触发置顶
                            && !String.IsNullOrEmpty(inputKey)
                            // (是从收银页面包含条码查询,或者是扫描查询)且只搜索到一条数据
                            && (CurrUid != 0 || (CurrentProducts != null && CurrentProducts.Count == 1)))
                        {
                            // Yogurt-shop pinning. The anchor is the row matching CurrUid, or the
                            // only result. The new list puts the anchor first, then its case
                            // partner from DictCaseProductItem, then missing members of its
                            // attribute5 multi-spec group, then the remaining results in order.
                            // Example: results [B, A, C], CurrUid A, partner P not in results
                            // gives [A, P, B, C].
                            Product curItem = null;
                            if (CurrUid != default(long))
                            {
                                // Find returns null when CurrUid is not among the results, and
                                // then no pinning happens at all.
                                curItem = CurrentProducts.Find(o => o.uId.Equals(CurrUid));
                            }
                            else if (CurrentProducts != null && CurrentProducts.Count == 1)
                            {
                                curItem = CurrentProducts.FirstOrDefault();
                            }

                            if (curItem != null)
                            {
                                IProductRepository repository = ObjectsContainer.GetObject<IProductRepository>();
                                var tmpProductList = new List<Product>();
                                tmpProductList.Add(curItem);
                                if (CaseProductItemForRetailManagerEx.DictCaseProductItem != null)
                                {
                                    long findId = 0;
                                    // Every pair is checked in both directions; when several pairs
                                    // involve the anchor, the last one visited decides findId.
                                    foreach (var v in CaseProductItemForRetailManagerEx.DictCaseProductItem.Values)
                                    {
                                        if (v.caseProductUid.Equals(curItem.uId))
                                        {
                                            findId = v.caseItemProductUid;
                                        }
                                        else if (v.caseItemProductUid.Equals(curItem.uId))
                                        {
                                            findId = v.caseProductUid;
                                        }
                                    }
                                    // A partner that is already in the results is not fetched and
                                    // stays where it was instead of moving to the top.
                                    if (findId != default(long) && CurrentProducts.Find(o => o.uId.Equals(findId)) == null)
                                    {
                                        // 添加"套装"在颜色属性中的另一个"子件"到查询结果,且置顶结果
                                        var theResult = repository.GetPoductListByUids(new List<long> { findId });
                                        tmpProductList.AddRange(theResult);
                                    }
                                }

                                // 置顶"多款规格"属性中的商品
                                if (!string.IsNullOrEmpty(curItem.attribute5))
                                {
                                    // Multi-spec siblings already in the results also keep their
                                    // position; only missing ones are added after the anchor.
                                    var multiSpecificationItems = repository.GetMultiSpecificationProducts(curItem.attribute5);
                                    foreach (var multiSpecificationItem in multiSpecificationItems)
                                    {
                                        // 已经在查询结果中
                                        var theResult = CurrentProducts.Find(o => o.uId.Equals(multiSpecificationItem.uId));
                                        var theAddProduct = tmpProductList.Find(o => o.uId.Equals(multiSpecificationItem.uId));
                                        if (theResult == null && theAddProduct == null)
                                        {
                                            tmpProductList.Add(multiSpecificationItem);
                                        }
                                    }
                                }
                                // 置顶扫描产品条码对应的产品
                                tmpProductList.AddRange(CurrentProducts.Where(o => !o.uId.Equals(curItem.uId)));
                                CurrentProducts = tmpProductList;
                            }
                        }
                        // CurrUid applies only to the first search after construction; once
                        // cleared, later searches pin only a single result.
                        CurrUid = 0;
                        SetProductDataSource(CurrentProducts);
                    }
                    else
                    {
                        // An empty key clears the grid and sets the no-match message through the
                        // same path as a real search.
                        SetProductDataSource(new List<Product>());
                    }
                });
            }
        }
        /// <summary>
        /// Converts the rows, then filters and sorts them in order: exact SellPrice match when
        /// LimitNotSameSellPrice is set, removal of limitProductUids, Apparel ordering, then
        /// barcode ordering. The barcode sort replaces the Apparel order as primary key. Because
        /// LINQ OrderBy is stable, rows with equal barcodes keep their Apparel order.
        /// </summary>
        void SetProductDataSource(List<Product> products)
        {
            var products2 = ConvertToSProduct(products);
            if (products2 != null && products2.Count>0)
            {
                if (LimitNotSameSellPrice != null)
                {
                    // Only rows whose SellPrice equals the limit remain; a limit of 9.90 keeps
                    // 9.90 items and drops all others.
                    products2 = products2.Where(T => T.SellPrice==LimitNotSameSellPrice)?.ToList();
                }
                if (limitProductUids.Count > 0)
                {
                    // Rows whose UId is in limitProductUids are removed from the list.
                    products2 = products2.Where(o => !limitProductUids.Contains(o.UId)).ToList();
                }
                //服饰行业，搜索商品列表默认根据颜色返回顺序排序
                if (PosClientContext.IndustryVersion == IndustryVersion.Apparel)
                {
                    // Sort keys are Attr4, then the colour (Attr1) and size (Attr2) orderNumber
                    // from allProductColorSize. A name with no definition gives a null key, which
                    // sorts ahead of defined ones.
                    products2 = products2.OrderBy(t => t.Attr4).ThenBy(t => allProductColorSize?.FirstOrDefault(o => o.name == t.Attr1)?.orderNumber).ThenBy(t => allProductColorSize?.FirstOrDefault(o => o.name == t.Attr2)?.orderNumber).ToList();
                }
                //商品列表根据商品编码排序
                if (IsProductOrderByBarcode)
                {
                    products2 = products2.OrderBy(t => t.Barcode).ToList();
                }
            }
            // A fresh collection is assigned even when empty, so the grid always shows the latest
            // search.
            CurrentProductList = new System.Collections.ObjectModel.ObservableCollection<SProduct>(products2);
            // showMsg gets the filtered rows, so its counts match the grid rather than the raw
            // query result.
            showMsg(products2);
        }
        /// <summary>
        /// Builds one SProduct per Product in input order. Common attributes for all uIds are
        /// loaded in a single batch call before the loop.
        /// </summary>
        List<SProduct> ConvertToSProduct(List<Product> products)
        {
            int newSnState = 1;
            List<SProduct> productList = new List<SProduct>();
            if (products != null && products.Count > 0)
            {
                IEnumerable<ProductCommonAttribute> extend = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductCommonAttributeByProductUIds(products.Select(T => T.uId).ToArray());
                foreach (var item in products)
                {
                    // Stock text uses "0.##", so 12.50 shows as "12.5" and 3 as "3"; without stock
                    // permission it is "**".
                    var tmpSProduct = new SProduct
                    {
                        UId = item.uId,
                        Barcode = item.barcode,
                        Name = item.name,
                        Stock = item.stock,
                        StockString = IsAllowShowStock ? item.stock.ToString("0.##") : "**",
                        SellPrice = item.sellPrice
                    };
                    if (!string.IsNullOrEmpty(item.series))
                    {
                        // Series is appended to the barcode, so barcode 1001 with series A
                        // displays as "1001-A"; a barcode sort then uses this combined text.
                        tmpSProduct.Barcode += "-" + item.series;
                    }
                    string tempAttr = item.attribute1;
                    if (!string.IsNullOrEmpty(tempAttr))
                    {
                        tempAttr = tempAttr.ToLower();
                        // Attribute values "y" or "n" in any case are treated as flags and left
                        // blank; attribute6 below is copied without this check.
                        if (tempAttr != "y" && tempAttr != "n")
                        {
                            tmpSProduct.Attr1 = item.attribute1;
                        }
                    }
                    tempAttr = item.attribute2;
                    if (!string.IsNullOrEmpty(tempAttr))
                    {
                        tempAttr = tempAttr.ToLower();
                        if (tempAttr != "y" && tempAttr != "n")
                        {
                            tmpSProduct.Attr2 = item.attribute2;
                        }
                    }
                    tempAttr = item.attribute4;
                    if (!string.IsNullOrEmpty(tempAttr))
                    {
                        tempAttr = tempAttr.ToLower();
                        if (tempAttr != "y" && tempAttr != "n")
                        {
                            tmpSProduct.Attr4 = item.attribute4;
                        }
                    }
                    tempAttr = item.attribute6;
                    if (!string.IsNullOrEmpty(tempAttr))
                    {
                        tmpSProduct.Attr6 = tempAttr;
                    }
                    if (PosClientContext.IndustryVersion == IndustryVersion.汽车经销 ||
                    PosClientContext.SecondIndustryVersion == SecondIndustryVersion.纹身)
                    {
                        if (!string.IsNullOrEmpty(item?.baseUnitName))
                        {
                            // For car dealers and tattoo stores the base unit joins the spec, so
                            // spec "10kg" and unit "bag" give "10kg/bag"; an empty spec shows the
                            // unit alone.
                            tmpSProduct.Attr6 = string.IsNullOrEmpty(tmpSProduct.Attr6)?item?.baseUnitName:tmpSProduct.Attr6+"/"+item?.baseUnitName;
                        }
                    }
                    var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                    if (PosClientContext.IndustryVersion == IndustryVersion.酸奶店 || userConfigRepository.EqualsValue(UserConfigKeys.强制显示套餐明细数量, "1"))
                    {
                        if (dicProductDeposit.ContainsKey(tmpSProduct.UId))
                        {
                            // Math.Round with zero decimals uses banker's rounding by default, so
                            // 2.5 becomes 2 and 3.5 becomes 4; products without an entry get zero.
                            tmpSProduct.DepositCount = Math.Round(dicProductDeposit[tmpSProduct.UId], 0);
                        }
                        else
                        {
                            tmpSProduct.DepositCount =decimal.Zero;
                        }
                    }
                    if (PosClientContext.SecondIndustryVersion == SecondIndustryVersion.MotherAndBabyMonopoly)
                    {
                        // For mother-and-baby stores, a uId already converted is not added again.
                        // Instead, every input Product with that uId gets SN cleared and snState
                        // set to 1; during a search those are the CurrentProducts objects.
                        bool isExists = productList.Exists(T => T.UId == item.uId);
                        if (isExists)
                        {
                            foreach (var product in products)
                            {
                                if (product.uId == item.uId)
                                {
                                    product.SN = "";
                                    product.snState = newSnState;
                                }
                            }
                            continue;
                        }
                    }
                    if (PosClientContext.IndustryVersion == IndustryVersion.Apparel)
                    {
                        // Stock position comes from the batch-loaded common attributes matched by
                        // uId; no match leaves it null.
                        tmpSProduct.StockPosition = extend?.FirstOrDefault(T => T.ProductUId == item.uId)?.StockPosition;
                    }
                    tmpSProduct.ProductImagePath = item?.path;
                    productList.Add(tmpSProduct);
                }
            }
            return productList;
        }
        /// <summary>
        /// Chooses BottomMessage from the row count and a stock total, which is summed only when
        /// stock is allowed and the industry is yogurt shop or Apparel. Examples: 12 rows with
        /// stock 30 give the 12-rows, 30-items, too-many-matches text. 3 rows with no total give
        /// the found-3 text. 0 rows give the no-match text.
        /// </summary>
        void showMsg(List<PeltaLin.ProductModule.Models.SProduct> products = null)
        {
            int count = products==null?0:products.Count;
            decimal stockCount = 0;
            if (IsAllowShowStock && products != null)
            {
                if (PosClientContext.IndustryVersion == IndustryVersion.酸奶店 || PosClientContext.IndustryVersion == IndustryVersion.Apparel)
                {
                    foreach (var item in products)
                    {
                        // A null stock counts as zero in the total.
                        stockCount += item.Stock ?? 0;
                    }
                    BottomMessage = string.Format("共计{0}行{1}件商品".Localize(), count, stockCount);
                }
            }
            // More than 9 rows counts as many matches and overwrites the total set above; 500 or
            // more, the search cap, gets its own message.
            if (count > 9)
            {
                if (count >= 500)
                {
                    BottomMessage = string.Format("查询结果超出500条，请更换关键字缩小搜索范围".Localize());
                }
                else if (stockCount > 0)
                {
                    BottomMessage = string.Format("共计{0}行{1}件商品，匹配数量较多，请更换关键字缩小搜索范围".Localize(), count, stockCount);
                }
                else
                {
                    BottomMessage = "当前数量：".Localize() + count + "，匹配数量较多，请更换关键字缩小搜索范围".Localize();
                }
                return;
            }
            if (count > 0)
            {
                if (stockCount > 0)
                {
                    BottomMessage = string.Format("共计{0}行{1}件商品".Localize(), count, stockCount);
                }
                else
                {
                    BottomMessage = "找到 ".Localize() + count + " 件匹配的商品".Localize();
                }
                return;
            }
            BottomMessage = "没有找到匹配的商品，请重新填写条件".Localize();
        }
        /// <summary>
        /// Forwards to ProductService.GetProductMatching with null and false inserted as its second
        /// and third arguments and every other argument passed unchanged.
        /// </summary>
        [Obsolete]
        public List<Product> GetProductMatching(string conditions, bool isOrder = false, bool isHide = false, bool isAppointment = false, string sqlWhere = "",
            bool canPrecision = true, int maxQueryCount = -1, bool isCategoryHideFromClient = false, bool isSnQuery = false, bool fuzzyMatching = false)
        {
            return ProductService.GetProductMatching(conditions, null, false, isOrder, isHide, isAppointment, sqlWhere,
                canPrecision, maxQueryCount, isCategoryHideFromClient, isSnQuery, fuzzyMatching);
        }
        #endregion



        #region 私有方法
        // 从远程拿到库存信息
        private void SyncStock()
        {
            // 网络连接错误信息
            string msg = "";

            // Any exception raised in this block is reported through ShowStockSyncFailed with its
            // message.
            try
            {
                // 确认是否允许执行库存值刷新
                if (RequestKeep.AllowGetStock)
                {
                    // 没有产品数据，无需执行库存刷新
                    if (ProductService.GetProductCount() <= 0)
                    {
                        return;
                    }

                    // Lock runs the function under the given waiting texts, and a false result
                    // counts as failure. msg is written by GetStock inside the lambda, so its text
                    // reaches ShowStockSyncFailed when the refresh fails.
                    if (!WaitingWorkerThread.Lock("正在获取库存".Localize(), "系统正在处理读取库存数据，请稍后！".Localize(), (Func<bool>)(() =>
                       {
                           List<ProductStocks> remoteStocks = ProductManagerCommon.GetStock(SecurityContext.Account, out msg);

                           if (remoteStocks != null && remoteStocks.Count > 0)
                           {

                               Dictionary<long, decimal> dictStock = new Dictionary<long, decimal>();
                               foreach (var stock in remoteStocks)
                               {
                                   // For duplicate productUid entries, the first stock value wins.
                                   if (!dictStock.ContainsKey(stock.productUid))
                                   {
                                       dictStock.Add(stock.productUid, stock.stock);
                                   }
                               }
                               return ProductService.ModifyStockByProductId(dictStock);

                           }


                           // A null or empty remote list also counts as a failure.
                           return false;
                       }), 0, false, true))
                    {
                        ShowStockSyncFailed(msg);
                    }
                }
            }
            catch (Exception ex)
            {   // 捕获异常，显示信息条
                ShowStockSyncFailed(ex.Message);
            }
        }

        // 显示更新库存失败
        private void ShowStockSyncFailed(string msg)
        {
            // The message box gets the current window as owner, which is null until the view
            // assigns it; the window is closed only when one is assigned.
            IsLoadDataFailed = true;

            msg = string.IsNullOrEmpty(msg) ? "库存更新出错，请稍后再试！".Localize() : msg;
            MessageBox.OKShow(this.window, msg);

            if (this.window != null)
            {
                this.window.Close();
            }

        }
        #endregion

        /// <summary>
        /// Checks the offline chain-stock config, then the SHOWSTOCKEDOFOTHERSTORE cashier
        /// permission, then the store type, before opening the chain stock dialog. Each failed
        /// check shows a message and returns. A productUid of zero or less returns without any
        /// message.
        /// </summary>
        public void ShowStockInBrotherStore(long productUid)
        {
            if (productUid <= 0)
            {
                return;
            }
            var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
            if (!userConfigRepository.EqualsValue(UserConfigKeys.离线连锁库存查询权限, "1", "1"))
            {
                AppMessageBox.Show(string.Format("{0}门店无查询连锁库存权限".Localize(), SecurityContext.Account.Company));
                return;
            }
            if (!ModuleMainCommon.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.SHOWSTOCKEDOFOTHERSTORE)))
            {
                AppMessageBox.Show("您没有查看连锁门店库存的权限！".Localize());
                return;
            }
            // A store that is neither a child store nor the master is asked to confirm. A Cancel
            // result clears the single-store test setting and reads IsChildStore again, opening
            // the dialog only if the store now counts as a child store. Any other result returns.
            if (!GlobalProperty.IsChildStore && !SecurityContext.Account.IsMaster)
            {
                var result = AppMessageBox.Show("系统检测到您是单门店用户！".Localize(),
                   "单门店确认".Localize(), "确认".Localize(), "申请重测".Localize());
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    ObjectsContainer.GetObject<ISystemSettingRepository>().Set(SystemSettingKey.测试单门店, string.Empty, string.Empty);
                    if (!GlobalProperty.IsChildStore)
                    {
                        AppMessageBox.Show("系统已重新确认您是单门店用户！".Localize());
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            // The dialog is modal and owned by this window; the using block disposes the view once
            // it closes.
            using (var view = new StockInBrotherStoreView(new StockInBrotherStoreViewModel(productUid)))
            {
                view.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                view.SetOwner(window);
                view.ShowDialog();
            }
        }
        
        /// <summary>
        /// Maps selected grid rows back to the Product objects of the last search, skipping items
        /// that are not SProduct. ReturnProducts follows CurrentProducts order, not selection
        /// order. Returns false with a message only for a null or empty selection.
        /// </summary>
        internal bool AddToReturn(System.Collections.IList selectItems)
        {
            if (selectItems == null || selectItems.Count == 0)
            {
                MessageBox.OKShow(this.window, "未选中任何商品，请确认！".Localize(), "Key_系统消息".Localize("Full", "系统消息"));
                return false;
            }
            List<long> selectUIds = new List<long>();
            foreach (var i in selectItems)
            {
                SProduct p = i as SProduct;
                if (p != null)
                {
                    selectUIds.Add(p.UId);
                }
            }
            ReturnProducts = CurrentProducts.FindAll(o => selectUIds.Contains(o.uId));
            return true;
        }
        #region IDispose方法

        /// <summary>
        /// Repeated calls do nothing. Detaching Tick and dropping the timer stop key changes from
        /// scheduling searches, and isDisposed makes any later SearchCommand return at once.
        /// Setting CurrentProductList to null still raises its change notification.
        /// </summary>
        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= Timer_Tick;
                timer = null;
            }
            window = null;
            CurrentProducts = null;
            CurrentProductList = null;
            allProductColorSize = null;
            dicProductDeposit.Clear();
        }
        #endregion

        public bool IsAllowShowStock { get; set; }
        /// <summary>
        /// Permission key for the stock column, from the caller or SHOWSTOCKED by default.
        /// </summary>
        public CashierAuthKey StockColumnAuthKey { get; set; }
        #region 构造函数参数对应属性
        public string CurrBarCode { get; set; }
        /// <summary>
        /// uId to pin in the first yogurt-shop search; reset to 0 after every search with a key.
        /// </summary>
        public long CurrUid { get; set; }

        public bool NotSelectHideProduct { get; set; }

        public bool IsCategoryHideFromClient { get; set; }

        public string FormTitle { get; set; }

        /// <summary>
        /// Values with meaning here: 0 enables the noStock filter for non-appointment searches, 4
        /// changes the confirm label, and 6 restricts barcode length.
        /// </summary>
        public int ParentFormFlag { get; set; }

        public bool IsMainForm { get; set; }


        public bool IsFilterCaseProduct { get; set; }

        public bool IsProductOrderByBarcode { get; set; }

        internal bool IsAppointment { get; set; }

        /// <summary>
        /// When set, only rows whose SellPrice is exactly this value are shown.
        /// </summary>
        public decimal? LimitNotSameSellPrice { get; set; }
        #endregion

        public bool FilterStockFlowOutReturn { get; set; }
        public bool EnableLimitProductAuth { get; set; }
        public bool IsHideFromOrder { get; set; }
        public bool ExcludeStopSupplyProduct { get; set; }

        /// <summary>
        /// Filled by AddToReturn with the selected Product objects; null until then.
        /// </summary>
        public List<Product> ReturnProducts { get; set; }


    }
}
