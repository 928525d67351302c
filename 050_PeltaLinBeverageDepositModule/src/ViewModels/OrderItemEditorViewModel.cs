/*
 * Holds one line of a beverage deposit order being edited and turns it into the request objects
 * the order editor sends. The owning OrderEditorViewModel supplies the operate type, area number
 * and back-to-inventory setting. It also owns the Items list and the deleted-id list that this
 * class adds itself to or removes itself from. A line is either loaded from a saved order item
 * through InitOrderItem, which keeps that item for change detection, or filled from a product
 * choice through OnSelectProduct. In the second case the blank entry row becomes a real line and a
 * fresh blank row is installed as NewItem. BuildItem dereferences the product, which CheckItem
 * confirms is set.
 */
using PeltaLin.BeverageDepositModule.Models;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.BeverageDepositModule.ViewModels
{
    public partial class OrderItemEditorViewModel : Bindable, IProductHandler
    {
        private OrderEditorViewModel orderViewModel;
        /// <summary>
        /// Selected product; it is null until SetProduct runs, and CheckItem fails while it is
        /// null.
        /// </summary>
        public Product product;
        /// <summary>
        /// Product uid of the line: it comes from the saved item in InitOrderItem, or from the uid
        /// passed to OnSelectProduct (0 when none was given). OnSelectProduct compares it across
        /// Items to skip duplicates.
        /// </summary>
        public long uid;
        /// <summary>
        /// Id of the saved order item; it stays 0 for lines never loaded through InitOrderItem.
        /// </summary>
        private long orderItemId;
        private decimal remainQuantity;
        private decimal depositQuantity;
        private decimal residualRate;
        private decimal takeoutQuantity;
        private decimal operateToStockQuantity;
        private decimal operateToStockBuyPrice;
        private string areaNumber;
        private string productName;
        private string attribute;
        private DateTime? expiredDateTime;
        private DateTime? deferment;
        
        /// <summary>
        /// The order's area number is copied once, so later changes on the order aren't followed.
        /// The back-to-stock choice is editable for every operate type except Edit.
        /// </summary>
        public OrderItemEditorViewModel(OrderEditorViewModel orderViewModel)
        {
            this.orderViewModel = orderViewModel;
            this.RemoveCommand = new ActionCommand(OnRemove);
            this.AreaNumber = orderViewModel.AreaNumber;
            this.IsEditBackToProductStock = this.orderViewModel.OperateType != PeltaLin.BeverageDepositModule.Models.OperateType.Edit;
        }

        public bool IsEdit
        {
            // True when no back-to-inventory setting exists, or when that setting has enable equal
            // to 1.
            get => this.orderViewModel.BackToInventorySetting == null || this.orderViewModel.BackToInventorySetting.enable == 1;
        }

        public long OrderItemId
        {
            get => this.orderItemId;
            set
            {
                this.orderItemId = value;
                this.RaiseNotifyPropertyChanged(nameof(OrderItemId));
            }
        }

        public decimal RemainQuantity
        {
            get => this.remainQuantity;
            set
            {
                this.remainQuantity = value;
                this.RaiseNotifyPropertyChanged(nameof(RemainQuantity));
            }
        }

        public decimal DepositQuantity
        {
            get => this.depositQuantity;
            set
            {
                this.depositQuantity = value;
                this.RaiseNotifyPropertyChanged(nameof(DepositQuantity));
            }
        }

        public decimal ResidualRate
        {
            get => this.residualRate;
            set
            {
                this.residualRate = value;
                this.RaiseNotifyPropertyChanged(nameof(ResidualRate));
            }
        }

        public decimal TakeoutQuantity
        {
            get => this.takeoutQuantity;
            set
            {
                this.takeoutQuantity = value;
                this.RaiseNotifyPropertyChanged(nameof(TakeoutQuantity));
            }
        }

        public bool IsTakeOut { get; set; }

        public decimal OperateToStockQuantity
        {
            get => this.operateToStockQuantity;
            set
            {
                this.operateToStockQuantity = value;
                this.RaiseNotifyPropertyChanged(nameof(OperateToStockQuantity));
            }
        }

        public decimal OperateToStockBuyPrice
        {
            get => this.operateToStockBuyPrice;
            set
            {
                this.operateToStockBuyPrice = value;
                this.RaiseNotifyPropertyChanged(nameof(OperateToStockBuyPrice));
            }
        }

        public string AreaNumber
        {
            get => this.areaNumber;
            set
            {
                this.areaNumber = value;
                this.RaiseNotifyPropertyChanged(nameof(AreaNumber));
            }
        }

        public string ProductName
        {
            get => this.productName;
            set
            {
                this.productName = value;
                this.RaiseNotifyPropertyChanged(nameof(ProductName));
            }
        }

        public string Attribute
        {
            get => this.attribute;
            set
            {
                this.attribute = value;
                this.RaiseNotifyPropertyChanged(nameof(Attribute));
            }
        }

        public DateTime? ExpiredDateTime
        {
            get => this.expiredDateTime;
            set
            {
                // Any time of day is moved to the last second of that day, so 09:30 becomes
                // 23:59:59 on the same date and a line expires at end of day. Null stays null.
                this.expiredDateTime = value == null ? value : value.Value.Date.AddDays(1).AddSeconds(-1); 
                this.RaiseNotifyPropertyChanged(nameof(ExpiredDateTime));
            }
        }

        public DateTime? Deferment
        {
            get => this.deferment;
            set
            {
                // Uses the same end-of-day rounding as ExpiredDateTime;
                // BuildBuildChangeExpiredDateTimeItem sends this value as the new expiry.
                this.deferment = value == null ? value : value.Value.Date.AddDays(1).AddSeconds(-1);
                this.RaiseNotifyPropertyChanged(nameof(Deferment));
            }
        }

        private bool backToProductStock;
        public bool BackToProductStock
        {
            get => this.backToProductStock;
            set
            {
                this.backToProductStock = value;
                this.RaiseNotifyPropertyChanged(nameof(BackToProductStock));
            }
        }

        private bool isEditBackToProductStock;
        public bool IsEditBackToProductStock
        {
            get => this.isEditBackToProductStock;
            set
            {
                this.isEditBackToProductStock = value;
                this.RaiseNotifyPropertyChanged(nameof(IsEditBackToProductStock));
            }
        }

        public bool IsHasUpdate
        {
            // A line without a saved original counts as changed. Otherwise expiry, deposit
            // quantity, remaining quantity and residual rate are compared with the saved item;
            // other fields such as BackToProductStock are not compared.
            get
            {
                if (this.oldItem==null)
                {
                    return true;
                }
                return this.ExpiredDateTime != this.oldItem.expiredDateTime || this.DepositQuantity != this.oldItem.depositQuantity 
                    || this.RemainQuantity != this.oldItem.remainQuantity || this.ResidualRate != this.oldItem.residualRate;
            }
        }

        public bool IsHasUpdateForLabel
        {
            // Uses the same four-field comparison as IsHasUpdate, with the same true result when
            // there is no saved original.
            get
            {
                if (this.oldItem == null)
                {
                    return true;
                }
                return this.ExpiredDateTime != this.oldItem.expiredDateTime || this.DepositQuantity != this.oldItem.depositQuantity
                    || this.RemainQuantity != this.oldItem.remainQuantity || this.ResidualRate != this.oldItem.residualRate;
            }
        }

        /// <summary>
        /// Saved item from InitOrderItem; it is null for newly selected lines, which makes both
        /// change checks return true.
        /// </summary>
        private BeverageDepositOrderItem oldItem;
        internal void InitOrderItem(BeverageDepositOrderItem item)
        {
            this.oldItem = item;
            this.ExpiredDateTime = item.expiredDateTime;
            //2022-06-15 app需求：寄存数量转为整数
            this.DepositQuantity = Convert.ToInt32(item.depositQuantity);
            this.RemainQuantity = item.remainQuantity;
            this.ResidualRate = item.residualRate;
            this.OrderItemId = item.id;
            this.uid = item.productUid;
            // Stored as an int flag: 1 means true and any other value means false.
            this.BackToProductStock = item.backToProductStock == 1;
        }

        /// <summary>
        /// Sets the product, display name, attribute6 label, quantity and rate. When the order has
        /// a back-to-inventory setting, it also sets the default buy price: defaultType 0 gives 0,
        /// 1 gives the product's buy price (0 without a product), and any other value leaves the
        /// current price. A null product is accepted here and leaves name and attribute null.
        /// </summary>
        internal void SetProduct(Product product, decimal depositQuantity, decimal residualRate)
        {
            this.product = product;
            this.ProductName = product?.name;
            this.Attribute = product?.attribute6;
            this.DepositQuantity = depositQuantity;
            this.ResidualRate = residualRate;

            if (orderViewModel.BackToInventorySetting != null)
            {
                //进货价
                if (orderViewModel.BackToInventorySetting.defaultType == 0)
                {
                    this.OperateToStockBuyPrice = 0;
                }
                else if (orderViewModel.BackToInventorySetting.defaultType == 1)
                {
                    //商品进价
                    this.OperateToStockBuyPrice = product?.buyPrice??0;
                }
            }

        }

        public IViewCommand RemoveCommand { get; private set; }

        /// <summary>
        /// Called when a product is picked for this line. A non-null uid already held by any line
        /// in Items aborts with no change, so a product uid appears once. Otherwise the product is
        /// applied. If this line is already listed, that is all that happens; if not, defaults are
        /// applied and the line is appended to Items.
        /// </summary>
        internal void OnSelectProduct(Product product, decimal depositQuantity, decimal residualRate, long? uid = null)
        {
            if (uid.HasValue && orderViewModel.Items.Any(o => o.uid == uid))
            {
                return;
            }

            this.SetProduct(product,depositQuantity,residualRate);
            // A null uid is stored as 0.
            this.uid = uid.GetValueOrDefault();
            // Lines already in Items only get the new product, quantity and rate; the defaults
            // below apply to newly added lines.
            if (this.orderViewModel.Items.Contains(this))
            {
                return;
            }
            IUserConfigRepository userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            //2022-12-26 app需求: 按商品寄存有效天数计算过期时间
            if (userConfigRepository.EqualsValue(UserConfigKeys.BeverageDeposit_ExpiredDateCalculateModel, "1"))
            {
                IProductRepository productRepository = ObjectsContainer.GetObject<IProductRepository>(false);
                // product.uId is dereferenced here, so this path needs a non-null product.
                ProductCommonAttribute productCommonAttribute = productRepository.GetProductCommonAttributeByProductUId(product.uId);
                if (productCommonAttribute != null)
                {
                    if (productCommonAttribute.DepositValidDays.HasValue)
                    {
                        // Expiry is now plus the product's valid days, rounded to end of day by
                        // the setter: 30 days from 14:00 gives 23:59:59 on the 30th day. Without
                        // the setting or the days value, ExpiredDateTime keeps what it held.
                        DateTime dateTime = DateTime.Now;
                        this.ExpiredDateTime = dateTime.AddDays(productCommonAttribute.DepositValidDays.Value);
                    }
                }
            }

            //非编辑模式
            if (this.orderViewModel.OperateType != PeltaLin.BeverageDepositModule.Models.OperateType.Edit)
            {
                // Outside Edit mode the back-to-stock flag is editable, matching the constructor.
                this.IsEditBackToProductStock = true;
            }
            //默认酒水取出 2023-11-15
            if (userConfigRepository.EqualsValue(UserConfigKeys.BeverageDeposit_TakeOut_IsDefaultTakeOut, "1")  &&IsEditBackToProductStock)
            {
                // The default back-to-stock flag is only applied when that flag is editable.
                this.BackToProductStock = true;
            }

            // The line joins Items, then a new editor for the same order takes its place as the
            // blank entry row.
            this.orderViewModel.Items.Add(this);
            OrderItemEditorViewModel editor = new OrderItemEditorViewModel(this.orderViewModel);
            this.orderViewModel.NewItem = editor;
        }

        /// <summary>
        /// Removes the line and records its item id in the order's delOrderItemIds, creating the
        /// list on first use and skipping ids already recorded. The order reference is cleared
        /// last. After that, members that read it, such as IsEdit, BuildItem or a second remove,
        /// can't be used on this instance.
        /// </summary>
        private void OnRemove()
        {
            this.orderViewModel.Items.Remove(this);
            //添加到已删除项集合
            if (this.orderViewModel.delOrderItemIds == null)
            {
                this.orderViewModel.delOrderItemIds = new List<long>();
            }
            if (!this.orderViewModel.delOrderItemIds.Contains(this.orderItemId))
            {
                this.orderViewModel.delOrderItemIds.Add(this.orderItemId);
            }

            this.orderViewModel = null;
        }

        /// <summary>
        /// Checks, in this order, that the product is set, quantity and rate are valid, an expiry
        /// is present and the expiry lies in the future. The first failure fills msg with a
        /// localized text naming the product and returns false; on success msg is empty.
        /// </summary>
        internal bool CheckItem(out string msg)
        {
            if(this.product == null)
            {
                msg = LocalizeExtensions.Localize("请设置商品！");
                return false;
            }

            // The quantity has to be a whole number: a value such as 2.5 is rejected, while 2.0
            // counts as 2. The residual rate must be above 0 and at most 1.
            int depositQuantity = 0;
            // The final int.TryParse also rejects whole quantities too large for int, such as
            // 3000000000.
            if (this.ResidualRate <= 0 || this.ResidualRate > 1 || this.DepositQuantity <= 0 || this.DepositQuantity != decimal.Truncate(this.DepositQuantity) || !int.TryParse(decimal.Truncate(this.DepositQuantity).ToString(), out depositQuantity))
            {
                msg = string.Format(LocalizeExtensions.Localize("请正确设置商品【{0}】寄存数量！"), this.ProductName);
                return false;
            }

            if (!this.ExpiredDateTime.HasValue)
            {
                msg = string.Format(LocalizeExtensions.Localize("请设置商品【{0}】的过期时间！"), this.ProductName);
                return false;
            }

            // Because of the end-of-day rounding, an expiry set to today passes until 23:59:59.
            if (this.ExpiredDateTime.GetValueOrDefault() < DateTime.Now)
            {
                msg = string.Format(LocalizeExtensions.Localize("请设置商品【{0}】过期时间且大于当前时间！"), this.ProductName);
                return false;
            }

            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// No action is taken on product selector removal events.
        /// </summary>
        public void OnRemoved(ProductSelectorFunctionEntry functionEntry, ProductSelectorEntry entry, NodeSelectedResult productSelected)
        {
        }

        public bool OnSearchKeyChanged(string keyword)
        {
            return false;
        }

        /// <summary>
        /// Builds a new order item for the given operate type, with deposit time, mark number and
        /// remark left null. The product must be set, and the back-to-stock flag is sent as 1 or 0.
        /// </summary>
        internal BeverageDepositOrderItem BuildItem(PeltaLin.BeverageDepositModule.Models.OperateType operateType)
        {
            return new BeverageDepositOrderItem
            {
                beveragedepositorderUid = orderViewModel.orderUid,
                depositDateTime = null,
                depositQuantity = DepositQuantity,
                expiredDateTime = this.ExpiredDateTime,
                markNumber = null,
                operateType = (int)operateType,
                productUid = this.product.uId,
                residualRate = this.ResidualRate,
                remark = null,
                backToProductStock = this.backToProductStock?1:0
            };
        }

        /// <summary>
        /// Sends deposit quantity, expiry and rate for the saved item id; remaining quantity isn't
        /// included.
        /// </summary>
        internal UpdateBeverageDepositOrderItem BuildUpdateItem()
        {
            return new UpdateBeverageDepositOrderItem()
            {
                depositQuantity = this.depositQuantity,
                expiredDateTime = this.expiredDateTime,
                residualRate = this.residualRate,
                orderItemId = this.orderItemId
            };
        }

        /// <summary>
        /// Take-out request for the saved item: its id and TakeoutQuantity.
        /// </summary>
        internal TakeOutBeverageDepositOrderItem BuildTakeOutItem()
        {
            return new TakeOutBeverageDepositOrderItem() { orderItemId = this.OrderItemId, takeQuantity = this.TakeoutQuantity };
        }
        /// <summary>
        /// The total buy price is the unit price times the quantity: 3 units at 12.5 give 37.5.
        /// </summary>
        internal TakeOutBeverageDepositToBackItem BuildTakeToBackItem()
        {
            return new TakeOutBeverageDepositToBackItem() { orderItemId = this.OrderItemId, backQuantity = this.OperateToStockQuantity,
                toBackTotalBuyPrice = this.OperateToStockBuyPrice * this.OperateToStockQuantity
            };
        }

        /// <summary>
        /// Uses Deferment, not ExpiredDateTime, as the new expiry; a null Deferment is sent as
        /// null.
        /// </summary>
        internal ChangeBeverageDepositExpiredDateItem BuildBuildChangeExpiredDateTimeItem()
        {
            return new ChangeBeverageDepositExpiredDateItem()
            {
                orderItemId = this.OrderItemId,
                expiredDateTime = this.Deferment
            };
        }
    }
}
