/*
 * Runs the screen where one source product is split into several finished products. The
 * constructor loads the source product, the cashier's right to see buy prices and the
 * finished-product rows for the given group uid. Scale readings arrive through SetWeightToTextBox,
 * which converts them to the weighed product's base unit and writes them into either the source
 * quantity or the focused row. Btn_Confirm checks the source quantity, builds a SeperateProductDto
 * that shares the source's total buy price over the cost-bearing rows, and submits it to
 * IProductSeperateServices. SelectProductFromKey hides the rows that do not match Keyword.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Windows.Media;
using PosTouch;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    /// <summary>
    /// Every derived property reads product directly, so reading any of them throws when the view
    /// model was built with a null product.
    /// </summary>
    public class NewSeparableViewModel : Bindable
    {
        /// <summary>
        /// InitData uses this uid to fetch the finished-product rows of this split group.
        /// </summary>
        internal long SeparateUid;//自身的group uid

        internal Product product;

        private readonly object SelectObj = new object();
        /// <summary>
        /// product and SeparateUid must be stored before InitData runs, because InitData reads
        /// both. IsMainFocusItem starts true, so the first scale reading goes to the source
        /// quantity and not to a row.
        /// </summary>
        public NewSeparableViewModel(long separateUid, Product p)
        {
            var userConfig = InstanceFactory.GetObject<IUserConfigRepository>();
            IsMinuStockSeparable = userConfig.EqualsValue(UserConfigKeys.AppProductPackFollowSellConfig, "0", "0");//1->严格按照库存分割商品 0 -> 不按照分割比例及库存

            // Raises the cashier-auth event for ShowBuyPrice with cashier switching disabled. The
            // result is fixed for the life of this view model.
            this.IsShowBuyPrice = ViewController.Current.CashierAuthentication(false,
                                                                                new CashierAuthVerify(CashierAuthKey.ShowBuyPrice,
                                                                                        false,
                                                                                        1));

            SeparateUid = separateUid;
            product = p;
            this.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product?.path);
            IsMainFocusItem = true;
            this.InitData();
        }

        public bool IsShowBuyPrice { get; set; }

        public string ProductName => this.product.name;

        public decimal ProductPrice => this.product.sellPrice;

        public string BaseUnitName => this.product.baseUnitName;

        private ImageSource productImageSource;

        public ImageSource ProductImageSource
        {
            get { return this.productImageSource; }
            set
            {
                this.productImageSource = value;
                this.RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }

        public decimal Stock => product.stock;

        public List<NewItemViewModel> NewItemViewModels
        {
            get;
            set;
        }

        //1->严格按照库存分割商品 0 -> 不按照分割比例及库存
        public bool IsMinuStockSeparable { get; set; }

        private decimal quantity;

        /// <summary>
        /// This is the source amount to consume, in the product's base unit. TotalBuyprice derives
        /// from it, so the setter also raises that property's change to keep the displayed cost in
        /// step.
        /// </summary>
        public decimal Quantity
        {
            get { return this.quantity; }
            set
            {
                this.quantity = value;
                this.RaiseNotifyPropertyChanged("TotalBuyprice");
                this.RaiseNotifyPropertyChanged("Quantity");
            }
        }


        private string keyword;
        public string Keyword
        {
            get { return this.keyword; }
            set
            {
                this.keyword = value;
                RaiseNotifyPropertyChanged("Keyword");
            }
        }

        public bool IsWeightProduct { get; set; }

        private bool isMainFocusItem;
        /// <summary>
        /// 是否是主要的选中项
        /// </summary>
        public bool IsMainFocusItem
        {
            get
            {
                return isMainFocusItem;
            }
            set
            {
                isMainFocusItem = value;
                this.RaiseNotifyPropertyChanged("IsMainFocusItem");
            }
        }

        /// <summary>
        /// Example: a buyPrice of 12 and a quantity of 5 give 60. This is the total that
        /// BuildSeperateProductDto shares out over the cost-bearing rows.
        /// </summary>
        public decimal TotalBuyprice => this.product.buyPrice*this.quantity;

        private bool isGetWeight = false;

        public bool IsGetWeight
        {
            get
            {
                return isGetWeight;
            }
            set
            {
                isGetWeight = value;
                RaiseNotifyPropertyChanged("IsGetWeight");
            }
        }

        /// <summary>
        /// Re-read from system settings on every get. Only "1", which is also the default, enables
        /// the keyboard.
        /// </summary>
        public bool IsKeyboardEnabled
        {
            get
            {
                var repository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                int setting = repository.GetValue(SystemSettingKey.AppProductSeparableViewEnableKeyboard, "1") == "1"?1:2;
                return setting == 1;//是否启动键盘
            }
        }

        /// <summary>
        /// One row is added per non-null separable item. The list is never null afterwards, only
        /// empty when the repository returns null or nothing, so the later Find, Sum and foreach
        /// calls need no null check. Each row carries its own weighed flag and IsCalcCost, which
        /// drive scale input and cost sharing.
        /// </summary>
        private void InitData()
        {
            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();

            this.IsWeightProduct = productRepository.IsWeighProduct(this.product.uId);

            var productSeparables = productRepository.GetSeparableProductItem(this.SeparateUid);
            List<NewItemViewModel> itemViewModels = new List<NewItemViewModel>();
            if (productSeparables != null && productSeparables.Any())
            {
                foreach (var item in productSeparables)
                {
                    if (item != null)
                    {
                        NewItemViewModel viewModel = new NewItemViewModel(item.CurrentProduct);
                        viewModel.IsWeightProduct = productRepository.IsWeighProduct(item.CurrentProduct.uId);
                        viewModel.IsCalcCost = item.IsCalcCost;
                        itemViewModels.Add(viewModel);
                    }
                }
            }
            this.NewItemViewModels = new List<NewItemViewModel>(itemViewModels);
        }

        /// <summary>
        /// A reading is dropped when the target is not a weighed product or when no row has focus.
        /// The value is written only when the converted amount differs from the current one, so a
        /// steady reading raises no repeated notifications. The write is queued through
        /// PeltalinApplication.BeginInvoke and not done inline.
        /// </summary>
        internal void SetWeightToTextBox(decimal weight)
        {
            var productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            if (this.IsMainFocusItem)
            {
                if (this.IsWeightProduct)
                {
                    decimal nows = GetTransferUnitWeight(weight, this.product.baseUnitName);
                    if (nows != quantity)
                    {
                        PeltalinApplication.BeginInvoke(() =>
                        {
                            Quantity = nows;
                        });
                    }
                }
            }
            else
            {
                // Find returns the first focused row, so if several rows are flagged, only the
                // earliest gets the weight.
                var item = NewItemViewModels.Find(T => T.IsFocusItem);
                if(item !=null)
                {
                    // The check uses the row's own IsWeightProduct flag, so a row is filled only
                    // when its finished product is weighed.
                    if (item.IsWeightProduct)
                    {
                        decimal nows = GetTransferUnitWeight(weight, item.BaseUnitName);
                        if (nows != item.Quantity)
                        {
                            PeltalinApplication.BeginInvoke(() =>
                            {
                                item.Quantity = nows;
                            });
                        }
                    }
                }
               
            }
        }

        /// <summary>
        /// Nothing is converted when ProductWeightTransferUnit is not "1" or the unit name is
        /// empty. Otherwise ProductWeighChangeUnit names the unit of the reading, as the factors
        /// show: "0" means kilograms, "1" the 500 g unit, "2" the 50 g unit and any other value
        /// grams. Unit names are lower-cased first, so "KG" matches "kg". An unlisted unit keeps
        /// the reading unchanged.
        /// </summary>
        private decimal GetTransferUnitWeight(decimal w, string productBaseUnit)
        {
            decimal quantiys = w;
            var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();


            if (systemSettingRepository.GetValue(SystemSettingKey.ProductWeightTransferUnit, "1") == "1" &&
                    !string.IsNullOrEmpty(productBaseUnit))
            {
                switch (systemSettingRepository.GetValue(SystemSettingKey.ProductWeighChangeUnit, "0"))
                {
                    // Reading in kilograms. Example: 1.25 becomes 2.5 for a product sold by the
                    // 500 g unit and 1250 for a gram product.
                    case "0":
                        switch (productBaseUnit.ToLower())
                        {
                            case "克":
                            case "g":
                                quantiys *= 1000;
                                break;

                            case "斤":
                            case "500g":
                                quantiys *= 2;
                                break;

                            case "两":
                            case "50g":
                                quantiys *= 20;
                                break;
                            case "千克":
                            case "公斤":
                            case "kg":
                                break;
                        }
                        break;

                    // Reading in 500 g units. Example: 3 becomes 1500 for grams, 30 for the 50 g
                    // unit and 1.5 for kilograms. A 500 g product keeps the reading as it is.
                    case "1":
                        switch (productBaseUnit.ToLower())
                        {
                            case "克":
                            case "g":
                                quantiys *= 500;
                                break;
                            case "两":
                            case "50g":
                                quantiys *= 10;
                                break;

                            case "千克":
                            case "公斤":
                            case "kg":
                                quantiys /= 2;
                                break;
                        }
                        break;

                    // Reading in 50 g units. Example: 4 becomes 200 for grams, 0.4 for the 500 g
                    // unit and 0.2 for kilograms.
                    case "2":
                        switch (productBaseUnit.ToLower())
                        {
                            case "克":
                            case "g":
                                quantiys *= 50;
                                break;

                            case "斤":
                            case "500g":
                                quantiys /= 10;
                                break;

                            case "千克":
                            case "公斤":
                            case "kg":
                                quantiys /= 20;
                                break;
                        }
                        break;

                    // Reading in grams. Example: 750 becomes 1.5 for the 500 g unit, 15 for the 50
                    // g unit and 0.75 for kilograms.
                    default:
                        switch (productBaseUnit.ToLower())
                        {
                            case "克":
                            case "g":
                                break;

                            case "斤":
                            case "500g":
                                quantiys /= 500;
                                break;

                            case "两":
                            case "50g":
                                quantiys /= 50;
                                break;

                            case "千克":
                            case "公斤":
                            case "kg":
                                quantiys /= 1000;
                                break;
                        }
                        break;
                }

            }
            return quantiys;
        }
        // 点击确认分割商品信息
        internal bool Btn_Confirm(out string message)
        {
            message = LocalizeExtensions.Localize("分割数据提交成功", "Peltalin.ProductSeparableModule");
            //判断是否有分割的数量
            if (this.Quantity <= 0)
            {
                message = LocalizeExtensions.Localize("未设置分割商品数量，请确认！", "Peltalin.ProductSeparableModule");
                return false;
            }
            var msg = "";

            // LockForWPF shows the waiting text while the lambda builds and submits the DTO. msg
            // is captured by the closure, so the service's message is still available after a
            // false result.
            if (WaitingWorkerThread.LockForWPF(LocalizeExtensions.Localize("正在提交分割商品数据，请稍后...", "Peltalin.ProductSeparableModule"), () =>
            {
                var service = InstanceFactory.Current.GetInstance<IProductSeperateServices>();
                var dto = BuildSeperateProductDto();
                return service.SeperateProduct(dto, out msg);
            }))
            {
                return true;
            }
            message = msg;
            return false;
        }

        /// <summary>
        /// Rows without IsCalcCost are still sent, flagged with joinBuyPriceCalculate 2 and
        /// carrying no prices. Rows with no quantity entered count as 0.
        /// </summary>
        private SeperateProductDto BuildSeperateProductDto()
        {
            var dto = new SeperateProductDto();
            dto.uid = UIdGenerator.CreateNew();
            dto.beSeparateProductUid = product.uId;
            dto.cashierUid = Cashier.Current.UId;
            dto.productUnitUid = product.baseUnit.UId;
            dto.buyPrice = product.buyPrice;
            dto.useQuantity = quantity;
            dto.totalBuyPrice = this.TotalBuyprice;

            // Example: a total buy price of 60 and cost-bearing rows of 3 and 2 give a unit cost
            // of 12, so the rows get 36 and 24. When no cost-bearing quantity is positive, the
            // unit cost is 0 and no division happens.
            decimal totaldecimalPoint = this.NewItemViewModels.Sum(T => T.IsCalcCost ? T.Quantity ?? 0 : 0);
            decimal everyunitdecimalPointPrice = totaldecimalPoint > 0 ? this.TotalBuyprice / totaldecimalPoint : 0;

            List<SeperateProductDtoItem> itemlist = new List<SeperateProductDtoItem>();
            foreach (var item in this.NewItemViewModels)
            {
                SeperateProductDtoItem modelitem = new SeperateProductDtoItem();
                modelitem.finishedProductUid = item.product.uId;
                modelitem.productUnitUid = item.product.baseUnit.UId;
                modelitem.quantity = item.Quantity ?? 0;
                modelitem.joinBuyPriceCalculate = item.IsCalcCost ? 1 : 2;
                if (item.IsCalcCost)
                {
                    // Both values come from the unrounded unit cost and are rounded separately.
                    // For example, a total of 10 over a quantity of 3 gives totalBuyPrice 10.00
                    // but buyPrice 3.33.
                    modelitem.totalBuyPrice = Math.Round(everyunitdecimalPointPrice * (item.Quantity ?? 0), 2, MidpointRounding.AwayFromZero);
                    modelitem.buyPrice = Math.Round(everyunitdecimalPointPrice, 2, MidpointRounding.AwayFromZero);
                }
                itemlist.Add(modelitem);
            }
            dto.finishedProductList = itemlist;
            return dto;
        }

        /// <summary>
        /// Barcode and name are matched against Keyword as typed, and pinyin is matched
        /// case-insensitively. An empty keyword shows every row. The lock keeps concurrent calls
        /// from interleaving their IsHide updates.
        /// </summary>
        public void SelectProductFromKey()
        {
            lock (SelectObj)
            {
                if (!string.IsNullOrEmpty(keyword))
                {
                    string keywordLow = keyword.ToLower();
                    foreach (var item in this.NewItemViewModels)
                    {
                        if (item.product.fullBarcode.Contains(keyword) ||
                            item.product.pinyin.ToLower().Contains(keywordLow) ||
                            item.ProductName.Contains(keyword))
                        {
                            item.IsHide = false;
                        }
                        else
                        {
                            item.IsHide = true;
                        }
                    }
                }
                else
                {
                    foreach (var item in this.NewItemViewModels)
                    {
                        item.IsHide = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One finished-product row. Quantity is null until something is entered and then counts as 0
    /// in the DTO. IsFocusItem marks the row that receives scale readings.
    /// </summary>
    public class NewItemViewModel:Bindable
    {
        internal Product product;

        internal NewItemViewModel(Product p)
        {
            this.product = p;
            // SetWeightToTextBox converts to this copied unit name, not to the product's current
            // one.
            this.BaseUnitName = p.baseUnitName;
            this.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product?.path);
        }

        public string ProductName => this.product.name;

        public string BaseUnitName { get; set; }

        private ImageSource productImageSource;

        public ImageSource ProductImageSource
        {
            get { return this.productImageSource; }
            set
            {
                this.productImageSource = value;
                this.RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }
        /// <summary>
        /// 计价
        /// </summary>
        public bool IsCalcCost { get; set; }

        /// <summary>
        /// 是否是称重
        /// </summary>
        public bool IsWeightProduct { get; set; }

        /// <summary>
        /// 是否是焦点项
        /// </summary>
        private bool isFocusItem;
        public bool IsFocusItem
        {
            get
            {
                return isFocusItem;
            }
            set
            {
                isFocusItem = value;
                this.RaiseNotifyPropertyChanged("IsFocusItem");
            }
        }

        decimal? quantity;
        public decimal? Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                this.RaiseNotifyPropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// 是否隐藏
        /// </summary>
        private bool isHide;
        public bool IsHide
        {
            get
            {
                return isHide;
            }
            set
            {
                // An unchanged value raises no notification, so re-filtering leaves unaffected
                // rows quiet.
                if (isHide == value)
                {
                    return;
                }
                isHide = value;
                RaiseNotifyPropertyChanged("IsHide");
            }

        }
    }

    
}
