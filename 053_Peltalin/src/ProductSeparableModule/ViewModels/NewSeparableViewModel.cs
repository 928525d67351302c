/*
 * Drives the screen that splits one source product into several finished products. The constructor
 * reads permissions and the source product, then InitData loads the finished rows as
 * NewItemViewModel objects. The view binds to these rows and fills in their quantities, either
 * typed or pushed from a scale through SetWeightToTextBox. CheckSeparableRate compares the costed
 * output against the quantity used. Btn_Confirm has BuildSeperateProductDto spread the source cost
 * over the costed rows and sends the result through IProductSeperateServices. SelectProductFromKey
 * uses the Keyword text to set each row's IsHide flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.UIKit;
using PosTouch;
using System.Windows.Media;

namespace Peltalin.ProductSeparableModule.ViewModels
{
    public class NewSeparableViewModel : Bindable
    {
        /// <summary>
        /// Identifies the split definition; InitData and CheckSeparableRate pass it to the product
        /// repository to fetch the rows and the allowed rate range.
        /// </summary>
        internal long SeparateUid;
        internal Product product;
        public NewSeparableViewModel(long separateUid, Product p)
        {
            IUserConfigRepository userConfigRepository = InstanceFactory.GetObject<IUserConfigRepository>();
            // True when user config OPERATION_PERMISSION_802 compares equal to "0", the same test
            // ItemViewModel applies before it lets a product with no stock open this screen.
            this.IsMinuStockSeparable = userConfigRepository.EqualsValue(UserConfigKeys.OPERATION_PERMISSION_802, "0", "0");
            this.IsShowBuyPrice = ViewController.Current.CashierAuthentication(false, new CashierAuthVerify(CashierAuthKey.后台管理_是否显示进价_可编辑, false, 1L));
            this.SeparateUid = separateUid;
            product = p;
            // product?.path tolerates null here, but the getters below and InitData dereference
            // product, so a non-null product is required.
            ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product?.path, false, true);
            // The main quantity box starts focused, so scale readings go to the source product
            // until a row takes focus.
            this.IsMainFocusItem = true;
            InitData();
        }

        public bool IsShowBuyPrice { set; get; }
        public string ProductName
        {
            get
            {
                return product.name;
            }
        }
        public decimal ProductPrice
        {
            get
            {
                return product.sellPrice;
            }
        }
        public string BaseUnitName
        {
            get
            {
                return product.baseUnitName;
            }
        }
        private ImageSource productImageSource;
        public ImageSource ProductImageSource
        {
            get
            {
                return productImageSource;
            }
            set
            {
                productImageSource = value;
                RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }
        public decimal Stock
        {
            get
            {
                // A null stock reads as 0.
                return product.stock ?? 0;
            }
        }
        public List<NewItemViewModel> NewItemViewModels { set; get; }
        public bool IsMinuStockSeparable { set; get; }

        private decimal? quantity;
        public decimal? Quantity
        {
            set
            {
                quantity = value;
                // TotalBuyprice depends on quantity, so it is notified together with Quantity to
                // keep the bound total in step.
                this.RaiseNotifyPropertyChanged("TotalBuyprice");
                this.RaiseNotifyPropertyChanged("Quantity");
            }
            get
            {
                return quantity;
            }
        }

        private string keyword;
        public string Keyword
        {
            set
            {
                keyword = value;
                this.RaiseNotifyPropertyChanged("Keyword");
            }
            get
            {
                return keyword;
            }
        }

        public bool IsWeightProduct { set; get; }

        private bool isMainFocusItem;
        public bool IsMainFocusItem
        {
            set
            {
                isMainFocusItem = value;
                this.RaiseNotifyPropertyChanged("IsMainFocusItem");
            }
            get
            {
                return isMainFocusItem;
            }
        }

        public decimal TotalBuyprice
        {
            get
            {
                // Source buy price times the quantity used, with no quantity counting as 0:
                // buyPrice 10 and Quantity 5 give 50, the amount BuildSeperateProductDto spreads
                // over the costed rows.
                return product.buyPrice * (quantity ?? 0);
            }
        }

        private bool isGetWeight;
        public bool IsGetWeight

        {
            set
            {
                isGetWeight = value;
                this.RaiseNotifyPropertyChanged("IsGetWeight");
            }
            get
            {
                return isGetWeight;
            }
        }

        public bool IsKeyboardEnabled
        {
            get
            {
                // Read from system settings on every get, with "1" passed as the fallback; only
                // the exact value "1" enables the keyboard.
                return InstanceFactory.Current.GetInstance<ISystemSettingRepository>().GetValue(SystemSettingKey.产品分割页面默认小键盘输入, "1") == "1";
            }
        }
        void InitData()
        {
            IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            // Weighing is resolved separately for the source and for each row, so a weighed source
            // can have counted rows.
            IsWeightProduct = productRepository.IsWeighProduct(product.uId);
            var productItems = productRepository.GetSeparableProductItem(SeparateUid);
            var itemList = new List<NewItemViewModel>();
            // With no rows returned, NewItemViewModels is still set to an empty list, so the loops
            // in the other methods get an empty list rather than null.
            if (productItems != null && productItems.Any())
            {

                foreach (ProductSeparable p in productItems)
                {
                    if (p != null)
                    {
                        NewItemViewModel newItemViewModel = new NewItemViewModel(p);
                        newItemViewModel.IsWeightProduct = productRepository.IsWeighProduct(p.CurrentProduct.uId);
                        itemList.Add(newItemViewModel);
                    }
                }
            }
            this.NewItemViewModels = new List<NewItemViewModel>(itemList);
        }

        /// <summary>
        /// Routes a scale reading to the focused box: a focused row takes it, and only when no row
        /// is focused does the main quantity get it.
        /// </summary>
        internal void SetWeightToTextBox(decimal weight)
        {
            NewItemViewModel item = this.NewItemViewModels.Find(T =>
            {
                return T.IsFocusItem;
            });
            if (item != null)
            {
                // A focused row that is not a weighed product ignores the reading, and the return
                // below still runs, so the main quantity is left alone too.
                if (item.IsWeightProduct)
                {
                    decimal weightVar = PosTouch.ConversionHelper.GetTransferUnitWeight(weight, item.BaseUnitName);
                    // Equal values are skipped, so repeated identical scale readings post no
                    // update.
                    if (weightVar != item.Quantity)
                    {
                        // The assignment is posted through PeltalinApplication.BeginInvoke instead
                        // of being made directly on the calling thread.
                        PeltalinApplication.BeginInvoke(() =>
                        {
                            item.Quantity = weightVar;
                        });
                    }
                }
                return;
            }
            if (this.IsMainFocusItem && this.IsWeightProduct)
            {
                decimal weightVar = PosTouch.ConversionHelper.GetTransferUnitWeight(weight, this.product.baseUnitName);
                if (weightVar != this.quantity)
                {
                    PeltalinApplication.BeginInvoke(() =>
                    {
                        this.Quantity = weightVar;
                    });
                }
            }
        }

        /// <summary>
        /// Returns true with the localized success text; on failure message holds either the
        /// missing-quantity text or what the service reported.
        /// </summary>
        internal bool Btn_Confirm(out string message)
        {
            message = "分割数据提交成功".Localize("Peltalin.ProductSeparableModule");
            // A null or non-positive quantity stops here, before any DTO is built or any request
            // is sent.
            if ((this.Quantity ?? 0) <= 0)
            {
                message = "未设置分割商品数量，请确认！".Localize("Peltalin.ProductSeparableModule");
                return false;
            }

            string msg = "";
            // LockForWPF runs the lambda while showing the wait text and hands back its bool; msg
            // is filled by the lambda and is read only when that bool is false.
            if (WaitingWorkerThread.LockForWPF("正在提交分割商品数据，请稍后...".Localize("Peltalin.ProductSeparableModule"), () =>
             {
                 IProductSeperateServices productSeperateServices = InstanceFactory.Current.GetInstance<IProductSeperateServices>();
                 SeperateProductDto seperateProductDto = BuildSeperateProductDto();
                 return productSeperateServices.SeperateProduct(seperateProductDto, out msg);
             }, 0))
            {
                return true;
            }
            else
            {
                message = msg;
                return false;
            }
        }

        private SeperateProductDto BuildSeperateProductDto()
        {
            SeperateProductDto seperateProductDto = new SeperateProductDto();
            // A new uid is generated on each build, so every confirm submits a new record.
            seperateProductDto.uid = PeltaLin.Infrastructure.Data.UIdGenerator.CreateNew();
            seperateProductDto.beSeparateProductUid = product.uId;
            seperateProductDto.cashierUid = Cashier.Current.UId;
            seperateProductDto.productUnitUid = product.baseUnit.UId;
            seperateProductDto.buyPrice = product.buyPrice;
            seperateProductDto.useQuantity = this.quantity ?? 0;
            seperateProductDto.totalBuyPrice = this.TotalBuyprice;
            // Joined weight counts only rows marked IsCalcCost: a row with FixedWeight adds
            // Quantity times FixedWeight, any other row adds its Quantity.
            decimal totalJoinWeight = 0;
            foreach (NewItemViewModel newItemViewModel in this.NewItemViewModels)
            {
                if (newItemViewModel.IsCalcCost)
                {
                    if (newItemViewModel.FixedWeight != null)
                    {
                        totalJoinWeight += (newItemViewModel?.Quantity ?? 0) * (decimal)newItemViewModel.FixedWeight;
                    }
                    else
                    {
                        totalJoinWeight += (newItemViewModel?.Quantity ?? 0);
                    }
                }
            }

            // Cost per unit of joined weight, or 0 when nothing costed has a quantity. Example:
            // TotalBuyprice 50, row A quantity 2 with no FixedWeight and row B quantity 3 with
            // FixedWeight 0.5 give joined weight 3.5 and costPrice 14.2857.
            var costPrice = totalJoinWeight > 0 ? this.TotalBuyprice / totalJoinWeight : 0;
            List<SeperateProductDtoItem> finishedProductList = new List<SeperateProductDtoItem>();
            foreach (NewItemViewModel newItemViewModel in this.NewItemViewModels)
            {
                SeperateProductDtoItem finishedProductItem = new SeperateProductDtoItem();
                finishedProductItem.finishedProductUid = newItemViewModel.product.uId;
                finishedProductItem.productUnitUid = newItemViewModel.product.baseUnit.UId;
                finishedProductItem.quantity = newItemViewModel?.Quantity ?? 0;
                // 1 marks a row that shares the cost and 2 a row that does not; a row marked 2
                // gets no price fields set here.
                finishedProductItem.joinBuyPriceCalculate = newItemViewModel.IsCalcCost ? 1 : 2;
                if (newItemViewModel.IsCalcCost)
                {
                    decimal decimal2 = costPrice;
                    if (newItemViewModel.FixedWeight != null)
                    {
                        decimal2 = decimal2 * ((decimal)newItemViewModel.FixedWeight);
                    }
                    // In the example, A gets 14.29 and total 28.57, while B gets 7.14 (14.2857
                    // times 0.5) and total 21.43, summing to 50.00; each figure is rounded on its
                    // own from the unrounded price, so in other cases the row totals can differ
                    // from TotalBuyprice by a cent.
                    finishedProductItem.buyPrice = Math.Round(decimal2, 2, MidpointRounding.AwayFromZero);
                    finishedProductItem.totalBuyPrice = Math.Round(decimal2 * (newItemViewModel?.Quantity ?? 0), 2, MidpointRounding.AwayFromZero);
                    finishedProductItem.fixedWeight = newItemViewModel.FixedWeight;
                }
                finishedProductList.Add(finishedProductItem);
            }
            seperateProductDto.finishedProductList = finishedProductList;
            return seperateProductDto;
        }

        /// <summary>
        /// Returns true when no quantity is set or no rate range is stored for this split, so only
        /// a stored range can reject.
        /// </summary>
        internal bool CheckSeparableRate()
        {
            var qty = this.Quantity ?? 0;
            if (qty <= 0)
            {
                return true;
            }
            IProductRepository productRepository = InstanceFactory.Current.GetInstance<IProductRepository>();
            decimal rateStart, rateDemo;
            if (productRepository.TryGetSeparableProductRateRange(this.SeparateUid, out rateStart, out rateDemo))
            {
                decimal totalJoinWeight = 0;
                foreach (NewItemViewModel newItemViewModel in this.NewItemViewModels)
                {
                    if (newItemViewModel.IsCalcCost)
                    {
                        decimal weight = newItemViewModel?.Quantity ?? 0;
                        if (newItemViewModel.FixedWeight != null)
                        {
                            totalJoinWeight += weight * (decimal)newItemViewModel.FixedWeight;
                        }
                        else
                        {
                            totalJoinWeight += weight;
                        }
                    }
                }
                // qty is positive because of the early return. Joined weight 3.5 against Quantity
                // 5 gives 70, which is accepted when rateStart <= 70 <= rateDemo, with both bounds
                // inclusive.
                var costRate = totalJoinWeight / qty * 100;
                return costRate >= rateStart && costRate <= rateDemo;
            }
            return true;
        }

        /// <summary>
        /// Serializes SelectProductFromKey calls on this instance so two filters cannot interleave
        /// their IsHide updates.
        /// </summary>
        private readonly object SelectObj = new object();
        public void SelectProductFromKey()
        {
            lock (SelectObj)
            {
                if (!string.IsNullOrEmpty(this.keyword))
                {
                    var keywordLow = this.keyword.ToLower();
                    foreach (var item in this.NewItemViewModels)
                    {
                        // Barcode and name are matched case-sensitively against the raw keyword,
                        // and only pinyin is lowercased on both sides.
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
    /// One finished-product row: the product, cost flag and FixedWeight come from the
    /// ProductSeparable entry, while Quantity, focus and visibility are set from the view.
    /// </summary>
    public class NewItemViewModel : Bindable
    {
        internal Product product;
        internal NewItemViewModel(ProductSeparable p)
        {
            this.product = p.CurrentProduct;
            BaseUnitName = p.CurrentProduct.baseUnitName;
            this.ProductImageSource = ProductImage.GetProductImageSourceWithIndustryVersion(product?.path, false, true);
            this.IsCalcCost = p.IsCalcCost;
            this.FixedWeight = p.FixedWeight;
        }
        public string ProductName
        {
            get
            {
                return product.name;
            }
        }
        public string BaseUnitName { set; get; }
        private ImageSource productImageSource;
        public ImageSource ProductImageSource
        {
            get
            {
                return productImageSource;
            }
            set
            {
                productImageSource = value;
                RaiseNotifyPropertyChanged("ProductImageSource");
            }
        }
        public bool IsCalcCost { get; set; }
        public decimal? FixedWeight { get; set; }
        public bool IsWeightProduct { set; get; }
        private bool isFocusItem;
        public bool IsFocusItem
        {
            set
            {
                isFocusItem = value;
                this.RaiseNotifyPropertyChanged("IsFocusItem");
            }
            get
            {
                return isFocusItem;
            }
        }

        private decimal? quantity;
        public decimal? Quantity
        {
            set
            {
                quantity = value;
                this.RaiseNotifyPropertyChanged("Quantity");
            }
            get
            {
                return quantity;
            }
        }

        private bool isHide;
        public bool IsHide
        {
            set
            {
                // An unchanged value returns early, so no IsHide notification is raised.
                if (this.isHide == value)
                {
                    return;
                }
                else
                    isHide = value;
                this.RaiseNotifyPropertyChanged("IsHide");
            }
            get
            {
                return isHide;
            }
        }
    }


}
