using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    /// <summary>
    /// The IShoppingcart members no part holds: adding a product, raising a line's quantity,
    /// removing a line, the item editor requests, the coupon list, the combo-group edits, placing
    /// the order and clearing. They follow the cart's own pattern (see DecreaseQuantity and
    /// AddPromotionComboGroup): check, change the lines under asyncState, raise the item and
    /// change events, then check out in the given mode.
    /// </summary>
    public partial class ShoppingcartInstance
    {
        #region 添加商品

        public bool AddProductWithDefaultQuantity(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode)
        {
            V_TicketItem shoppingcartItem;
            return AddProductWithDefaultQuantity(addItem, checkoutMode, out shoppingcartItem);
        }

        public bool AddProductWithDefaultQuantity(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem)
        {
            string msg;
            if (!AddProductWithDefaultQuantity(addItem, checkoutMode, out shoppingcartItem, out msg))
            {
                if (!string.IsNullOrEmpty(msg)) MessageController.Alert(msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A quantity of 0 takes the default: a timing product's default minutes, otherwise one
        /// unit. Sale restrictions and stock (together with what the cart already holds of the
        /// product) are checked before the line is added; the new line takes the default batch
        /// costs, the reused guiders and the next-visit reminder, and becomes the selection.
        /// </summary>
        public virtual bool AddProductWithDefaultQuantity(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem, out string msg)
        {
            shoppingcartItem = null;
            msg = string.Empty;
            var product = addItem?.Product;
            if (product == null) return false;

            decimal quantity = addItem.Quantity;
            if (quantity <= decimal.Zero)
            {
                if (!TryGetTimingProductDefaultQuantity(product.uId, out quantity))
                {
                    quantity = decimal.One;
                }
            }

            if (!CheckDisableSalePassProduct(new List<long> { product.uId }, out msg))
            {
                return false;
            }

            if (!IgnoreProductStockShortage && !CheckInventoryForChangeItem(product, quantity, out msg))
            {
                return false;
            }

            shoppingcartItem = BuildShoppingcartItem(product, quantity);
            shoppingcartItem.CustomerPassProductUid = addItem.CustomerPassProductUid;
            shoppingcartItem.UseThirdCoupon = addItem.ThirdCouponInfo;
            shoppingcartItem.FixedChargePack = addItem.FixedChargePack;
            shoppingcartItem.ScanBatch = addItem.AiScanBatchId;
            shoppingcartItem.AdditionalInfo = addItem.AdditionalInfo;

            MergeBatchCosts(shoppingcartItem, GetDefaultProductBatchCosts(product.uId, quantity)?.ToList());
            ReuseGuider(shoppingcartItem);
            SetCustomerNextConsumptionReminder(shoppingcartItem);
            if (!addItem.DisableCheckExchangeProduct)
            {
                CheckExchangeProductByPoint(product);
            }

            InternalAddItem(shoppingcartItem);

            if (addItem.PeltaLinCoupons != null && addItem.PeltaLinCoupons.Any())
            {
                AppendCoupon(addItem.PeltaLinCoupons, ShoppingcartCheckoutMode.None);
            }

            //set active shoppingcart item
            SetSelectedTempItem(shoppingcartItem);

            OnItemAndItemsAdded(new[] { shoppingcartItem }, addItem.State, checkoutMode);
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// The coupon scan's add (CouponProductInput): the product with the model's quantity and
        /// coupons, as AddProductWithDefaultQuantity adds it.
        /// </summary>
        public bool AddProduct(AddProductModel addItem, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            V_TicketItem shoppingcartItem;
            return AddProductWithDefaultQuantity(addItem, checkoutMode, out shoppingcartItem, out msg);
        }

        public bool AddProductWithTicketItemEditorWithDefaultQuantity(AddProductModel addProductModel, ShoppingcartCheckoutMode checkoutMode)
        {
            V_TicketItem shoppingcartItem;
            string msg;
            if (!AddProductWithTicketItemEditor(addProductModel, checkoutMode, out shoppingcartItem, out msg))
            {
                if (!string.IsNullOrEmpty(msg)) MessageController.Alert(msg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A product that asks for the item editor (RequestTicketItemEditor) is edited before it is
        /// added: the edited line is added in place of the default one, and a cancelled editor
        /// adds nothing. Other products are added directly.
        /// </summary>
        public virtual bool AddProductWithTicketItemEditor(AddProductModel addProductModel, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem, out string msg)
        {
            shoppingcartItem = null;
            msg = string.Empty;
            if (addProductModel?.Product == null) return false;
            if (!RequestTicketItemEditor(addProductModel))
            {
                return AddProductWithDefaultQuantity(addProductModel, checkoutMode, out shoppingcartItem, out msg);
            }

            var quantity = addProductModel.Quantity > decimal.Zero ? addProductModel.Quantity : decimal.One;
            V_TicketItem editedItem;
            if (!OpenItemEditor(BuildShoppingcartItem(addProductModel.Product, quantity), true, ShoppingcartCheckoutMode.None, out editedItem))
            {
                return false;
            }

            if (!IgnoreProductStockShortage && !CheckInventoryForChangeItem(addProductModel.Product, editedItem.Quantity, out msg))
            {
                return false;
            }
            shoppingcartItem = editedItem;
            MergeBatchCosts(shoppingcartItem, GetDefaultProductBatchCosts(shoppingcartItem.ProductUId, shoppingcartItem.Quantity)?.ToList());
            ReuseGuider(shoppingcartItem);
            InternalAddItem(shoppingcartItem);
            SetSelectedTempItem(shoppingcartItem);
            OnItemAndItemsAdded(new[] { shoppingcartItem }, addProductModel.State, checkoutMode);
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// The default quantity of a timing product: its copies for zero minutes. Other products
        /// have none and are added one unit at a time.
        /// </summary>
        protected virtual bool TryGetTimingProductDefaultQuantity(long productUid, out decimal quantity)
        {
            V_TimingProduct timingProduct;
            if (!IsTimingProduct(productUid, out timingProduct))
            {
                quantity = decimal.Zero;
                return false;
            }

            quantity = timingProduct.getCopies(0);
            return true;
        }

        /// <summary>
        /// Carts that only prepare lines (an appointment's items) skip the stock check.
        /// </summary>
        protected virtual bool IgnoreProductStockShortage => false;

        /// <summary>
        /// A new line for the product at its sell price; the checkout fills in the discounted
        /// prices and the subtotal.
        /// </summary>
        public virtual V_TicketItem BuildShoppingcartItem(Product product, decimal quantity)
        {
            return new V_TicketItem
            {
                ProductUId = product.uId,
                BelongProduct = product,
                Name = product.name,
                ProductName = product.name,
                Quantity = quantity,
                Price = product.sellPrice,
                PromotionalPrice = product.sellPrice,
                Subtotal = product.sellPrice * quantity,
                BatchAddUid = UIdGenerator.CreateNew()
            };
        }

        #endregion

        #region 增加商品数量

        /// <summary>
        /// The counterpart of DecreaseQuantity: stock is checked for the added quantity only, a
        /// packed line is repacked first, the manual amount set for the old quantity is dropped,
        /// and the added quantity takes its default batch costs.
        /// </summary>
        public virtual bool IncreaseQuantity(V_TicketItem shoppingcartItem, decimal changedQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (shoppingcartItem == null) return false;
            if (changedQuantity < decimal.Zero)
            {
                msg = "请求变更数量无效！";
                return false;
            }

            var product = shoppingcartItem.BelongProduct ?? productRepository.GetProductByUId(shoppingcartItem.ProductUId);
            if (!IgnoreProductStockShortage && product != null && !CheckInventoryForChangeItem(product, changedQuantity, out msg))
            {
                return false;
            }

            decimal oldQuantity = shoppingcartItem.Quantity;
            decimal num = oldQuantity + changedQuantity;
            if (shoppingcartItem.IsProductPacked)
            {
                var input = GetPackageProductInput();
                if (!input.OnRepackItem(shoppingcartItem, oldQuantity, num, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }

            lock (asyncState)
            {
                shoppingcartItem.Quantity = num;
                shoppingcartItem.ManualAmount = null;
                AbortCheckout();
            }

            MergeBatchCosts(shoppingcartItem, GetDefaultProductBatchCosts(shoppingcartItem.ProductUId, changedQuantity)?.ToList());

            var eventArgs = BuildItemAddedEventArgs(shoppingcartItem, changedQuantity, null);
            OnItemAdded(eventArgs);
            OnShoppingcartChanged(eventArgs, checkoutMode);
            Checkout(checkoutMode);
            msg = string.Empty;
            return true;
        }

        #endregion

        #region 删除商品

        public virtual bool RemoveProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            return RemoveProduct(new RemoveProductModel { Item = shoppingcartItem }, checkoutMode, out msg);
        }

        /// <summary>
        /// Removes the whole line: a packed line is unpacked first, the case items held for it are
        /// returned, then the removed events run and the cart checks out.
        /// </summary>
        public virtual bool RemoveProduct(RemoveProductModel removeModel, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            var shoppingcartItem = removeModel?.Item;
            if (shoppingcartItem == null) return false;

            lock (asyncState)
            {
                if (shoppingcart.Items == null || !shoppingcart.Items.Contains(shoppingcartItem))
                {
                    msg = "购物车中没有该商品！".Localize();
                    return false;
                }
            }

            if (shoppingcartItem.IsProductPacked)
            {
                var input = GetPackageProductInput();
                if (!input.OnUnpackItem(shoppingcartItem, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }

            InternalItemRemove(shoppingcartItem);
            ProductManager.ReturnAwaitCaseItem(shoppingcartItem.ProductUId, shoppingcartItem.Quantity);

            OnItemAndItemsRemoved(new[] { shoppingcartItem }, removeModel.State, checkoutMode);
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// Takes the quantity off the product's lines in cart order (the coupon scan's removal of
        /// a coupon's product, one unit per coupon); fails when the cart holds less.
        /// </summary>
        public bool DecreaseQuantity(long productUId, decimal changedQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            return DecreaseQuantity(o => o.ProductUId == productUId, changedQuantity, false, checkoutMode, out msg);
        }

        /// <summary>
        /// Every line goes (the ticket, its member and coupons stay), without a checkout: the
        /// coupon scan drops what a failed fast consume added.
        /// </summary>
        public void ClearItems()
        {
            List<V_TicketItem> items;
            lock (asyncState)
            {
                items = shoppingcart.Items?.ToList() ?? new List<V_TicketItem>();
            }
            string msg;
            foreach (var item in items)
            {
                RemoveProduct(item, ShoppingcartCheckoutMode.None, out msg);
            }
        }

        #endregion

        #region 商品类型

        public bool IsTimingProduct(V_TicketItem shoppingcartItem)
        {
            return shoppingcartItem != null && IsTimingProduct(shoppingcartItem.ProductUId);
        }

        public bool IsTimingProduct(long productUId)
        {
            V_TimingProduct timingProduct;
            return IsTimingProduct(productUId, out timingProduct);
        }

        public bool IsTimingProduct(long productUId, out V_TimingProduct timingProduct)
        {
            timingProduct = ProductSettingManager.GetTimingProduct(productUId, customer);
            return timingProduct != null;
        }

        public bool IsWeightProductOrWeightBarcodeProduct(V_TicketItem shoppingcartItem)
        {
            if (shoppingcartItem == null) return false;
            return productRepository.IsWeighProduct(shoppingcartItem.ProductUId);
        }

        /// <summary>
        /// The quantity of the product over all cart lines.
        /// </summary>
        public decimal GetQuantityInShoppingcart(long productUId)
        {
            lock (asyncState)
            {
                var items = shoppingcart.Items;
                if (items == null) return decimal.Zero;
                return items.Where(o => o.ProductUId == productUId).Sum(o => o.Quantity);
            }
        }

        /// <summary>
        /// A product sold as a pass product (次卡) whose pass product the store has disabled cannot
        /// be sold.
        /// </summary>
        protected virtual bool CheckDisableSalePassProduct(List<long> productUIds, out string msg)
        {
            msg = string.Empty;
            var disabledProductUIds = PosTouch.DAL.PassProductService.GetDisableSalePassProductUids(productUIds.Distinct());
            if (disabledProductUIds.Any())
            {
                var products = productRepository.GetPoductListByUids(disabledProductUIds);
                msg = string.Format("次卡商品[{0}]已停售！".Localize(), string.Join(",", products.Select(o => o.name)));
                return false;
            }
            return true;
        }

        #endregion

        #region 编辑商品

        /// <summary>
        /// Whether adding the product asks the cashier for more: a product with attribute groups
        /// to choose from does, unless the caller asked to skip the editor.
        /// </summary>
        public bool RequestTicketItemEditor(AddProductModel addProductModel)
        {
            if (addProductModel == null || addProductModel.SkipRequestTicketItemEditor) return false;
            return RequestTicketItemEditor(addProductModel.Product, addProductModel.BarcodeInfo);
        }

        public bool RequestTicketItemEditor(Product product)
        {
            return RequestTicketItemEditor(product, null);
        }

        /// <summary>
        /// A barcode that carries the weight or price already says all the editor would ask.
        /// </summary>
        public bool RequestTicketItemEditor(Product product, BarcodeInfo barcodeInfo)
        {
            if (product == null) return false;
            if (barcodeInfo != null && (barcodeInfo.Price.HasValue || barcodeInfo.Amount.HasValue)) return false;
            return HasRequestProductAttributePackage(product);
        }

        public bool OpenItemEditor(V_TicketItem item, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem)
        {
            return OpenItemEditor(item, false, checkoutMode, out shoppingcartItem);
        }

        /// <summary>
        /// The item editor is the handler of RequestVTicketItemEvent: it gets the line (and its
        /// product, quantity, attributes and combo group) and hands back the edited line, or none
        /// when the cashier cancels. A line of the cart that comes back as another object is
        /// replaced by it; either way the change events run and the cart checks out.
        /// </summary>
        public bool OpenItemEditor(V_TicketItem item, bool isFirstEdit, ShoppingcartCheckoutMode checkoutMode, out V_TicketItem shoppingcartItem)
        {
            shoppingcartItem = null;
            if (item == null) return false;

            var args = new RequestVTicketItemArgs
            {
                p = item.BelongProduct,
                quantity = item.Quantity,
                productAttributes = item.Tags,
                promotionComboGroupUid = item.GroupUId,
                groupBatchUid = item.GroupBatchUId,
                v_TicketItem = item
            };
            new RequestVTicketItemEvent().RaiseEvent(args);

            var changedItem = args.v_TicketItem;
            if (changedItem == null) return false;
            shoppingcartItem = changedItem;

            bool inShoppingcart;
            lock (asyncState)
            {
                inShoppingcart = shoppingcart.Items != null && shoppingcart.Items.Contains(item);
            }
            if (!inShoppingcart) return true;

            if (!ReferenceEquals(changedItem, item))
            {
                InternalChangeItem(item, changedItem);
                var replacedArgs = BuildItemsReplacedEventArgs(new[] { item }, new[] { changedItem }, null);
                OnItemsReplaced(replacedArgs);
                SetSelectedTempItem(changedItem);
                OnShoppingcartChanged(replacedArgs, checkoutMode);
            }
            else
            {
                AbortCheckout();
                SetSelectedTempItem(item);
                OnShoppingcartChanged();
            }
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// With a minimum sell price set for the product (limitMinSellPrice), a new price below it
        /// is refused.
        /// </summary>
        public bool CheckLimitMinSellPrice(Product product, decimal newPrice, out string msg)
        {
            msg = string.Empty;
            if (product == null) return true;
            var limitMinSellPrice = productRepository.GetProductCommonAttributeByProductUId(product.uId)?.limitMinSellPrice;
            if (limitMinSellPrice.HasValue && newPrice < limitMinSellPrice.Value)
            {
                msg = string.Format("商品[{0}]价格不能低于最低售价{1:0.##}！".Localize(), product.name, limitMinSellPrice.Value);
                return false;
            }
            return true;
        }

        /// <summary>
        /// When the store requires a reason for a price change, the remark editor asks for it
        /// (RequestRemarkEditorType.ChangePrice); an empty reason refuses the change, and the reason
        /// is kept as the line's remark.
        /// </summary>
        public bool CheckChangeReason(V_TicketItem item, out string msg)
        {
            msg = string.Empty;
            if (!userConfigRepository.EqualsValue(UserConfigKeys.ChangePriceReasonRequired, "1")) return true;

            var args = new RequestRemarkEditorEventArgs
            {
                RemarkEditorType = RequestRemarkEditorType.ChangePrice,
                OrderRemark = item?.Remark
            };
            RequestRemarkEditorEvent.Current.RaiseEvent(args);
            if (string.IsNullOrWhiteSpace(args.OrderRemark))
            {
                msg = "请填写改价原因！".Localize();
                return false;
            }
            if (item != null) item.Remark = args.OrderRemark;
            return true;
        }

        /// <summary>
        /// The general cart has no scale panel; the weighing carts show one.
        /// </summary>
        public virtual bool UseScalePanel()
        {
            return false;
        }

        #endregion

        #region 优惠券

        public IEnumerable<PromotionCoupon> GetCoupons()
        {
            return shoppingcart.Coupons;
        }

        public void AppendCoupon(IEnumerable<PromotionCoupon> coupons, ShoppingcartCheckoutMode checkoutMode)
        {
            if (coupons == null || !coupons.Any()) return;
            lock (asyncState)
            {
                shoppingcart.Coupons.AddRange(coupons.ToList());
                AbortCheckout();
            }
            OnShoppingcartChanged(new ShoppingcartChangedEventArgs { Shoppingcart = shoppingcart, Customer = customer }, checkoutMode);
            Checkout(checkoutMode);
        }

        public void RemoveCoupon(Predicate<PromotionCoupon> predicate, ShoppingcartCheckoutMode checkoutMode)
        {
            if (predicate == null) return;
            lock (asyncState)
            {
                shoppingcart.Coupons.RemoveAll(predicate);
                AbortCheckout();
            }
            OnShoppingcartChanged(new ShoppingcartChangedEventArgs { Shoppingcart = shoppingcart, Customer = customer }, checkoutMode);
            Checkout(checkoutMode);
        }

        public bool UsedPromotionCoupon(PromotionCoupon coupon, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (coupon == null) return false;
            if (shoppingcart.Coupons.Any(o => o.Code == coupon.Code))
            {
                msg = "券已添加，请勿重复操作！".Localize();
                return false;
            }
            AppendCoupon(new[] { coupon }, checkoutMode);
            return true;
        }

        public bool UnusedPromotionCoupon(PromotionCoupon coupon, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (coupon == null) return false;
            return UnusedPromotionCoupon(coupon.Code, checkoutMode, out msg);
        }

        public bool UnusedPromotionCoupon(string couponCode, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (!shoppingcart.Coupons.Any(o => o.Code == couponCode))
            {
                msg = "购物车中没有该优惠券！".Localize();
                return false;
            }
            RemoveCoupon(o => o.Code == couponCode, checkoutMode);
            return true;
        }

        #endregion

        #region 组合套餐

        /// <summary>
        /// A combo limited to members needs a member whose level the rule admits.
        /// </summary>
        protected virtual bool InternalCheckComboGroupForCustomer(PromotionRule promotionRule, AddPromotionComboGroupModel addItem)
        {
            if (promotionRule.ForCustomer != 1) return true;
            if (customer == null || customer.UId == 0)
            {
                MessageController.Alert(addItem, "该套餐仅限会员购买，请先选择会员！".Localize());
                return false;
            }
            return true;
        }

        /// <summary>
        /// The combo editor is the handler of RequestComboGroupSelectorEvent: it gets the group,
        /// its rule and the lines of this combo already in the cart (when modifying) and hands back
        /// the chosen products, the package quantity and how the price is taken.
        /// </summary>
        protected virtual bool ChoseComboGroupItems(AddPromotionComboGroupModel addItem, PromotionRule promotionRule, out IEnumerable<PackageProductEditorResultItem> toAddItems, out decimal qty, out int selectType, out string msg)
        {
            return ChoseComboGroupItems(addItem, promotionRule, null, out toAddItems, out qty, out selectType, out msg);
        }

        private bool ChoseComboGroupItems(ComboGroupRequest request, PromotionRule promotionRule, IEnumerable<V_TicketItem> itemsInShoppingcart, out IEnumerable<PackageProductEditorResultItem> toAddItems, out decimal qty, out int selectType, out string msg)
        {
            var args = new ComboGroupSelectorEventArgs
            {
                PromotionComboGroup = request.PromotionComboGroup,
                CustomerPassProductUid = request.CustomerPassProductUid,
                PromotionRule = promotionRule,
                Quantity = request.Quantity,
                ThirdCouponInfo = request.ThirdCouponInfo,
                ComboGroupItemsInShoppingcart = itemsInShoppingcart?.Select(o => new PackageProductEditorResultItem
                {
                    ProductUid = o.ProductUId,
                    Quantity = o.Quantity,
                    SourceItem = o
                }).ToList()
            };
            new RequestComboGroupSelectorEvent().RaiseEvent(args);

            toAddItems = args.ComboGroupItems;
            qty = args.ComboGroupQuantity;
            selectType = args.SelectType;
            msg = args.Msg;
            return args.IsSuccessed;
        }

        /// <summary>
        /// One line per chosen product (its replacement product when one was chosen), all tied to
        /// one package instance of the group: the group uid, a new group batch uid and the package
        /// (name, quantity, rule).
        /// </summary>
        protected virtual IEnumerable<V_TicketItem> BuildComboGroup(IEnumerable<PackageProductEditorResultItem> toAddItems, PromotionComboGroup comboGroup, PromotionRule promotionRule, decimal qty, BuildComboGroupRequestModel requestModel)
        {
            var package = requestModel.TicketItemPackage ?? new TicketItemPackage
            {
                Uid = Guid.NewGuid().ToString("N"),
                PromotionComboGroupUId = comboGroup.uid,
                GroupBatchUId = requestModel.AddItem?.GroupBatchUid ?? UIdGenerator.CreateNew(),
                Name = comboGroup.comboName,
                Qty = qty,
                ExpectQty = qty,
                PromotionRuleUid = promotionRule.UId,
                ThirdCouponInfo = requestModel.ThirdCouponInfo
            };

            var items = new List<V_TicketItem>();
            foreach (var toAddItem in toAddItems)
            {
                var product = toAddItem.ReplaceProduct ?? toAddItem.PromotionComboProduct?.Product ?? productRepository.GetProductByUId(toAddItem.ProductUid);
                if (product == null) continue;
                var item = BuildShoppingcartItem(product, toAddItem.Quantity);
                item.GroupUId = comboGroup.uid;
                item.GroupBatchUId = package.GroupBatchUId;
                item.Package = package;
                item.PromotionRuleUId = promotionRule.UId;
                item.UseThirdCoupon = requestModel.ThirdCouponInfo;
                item.OrderBatchUid = requestModel.OrderBatchUid.GetValueOrDefault();
                items.Add(item);
            }
            return items;
        }

        private List<V_TicketItem> GetComboGroupItems(long promotionComboGroupUid, long groupBatchUId)
        {
            lock (asyncState)
            {
                var items = shoppingcart?.Items;
                if (items == null) return new List<V_TicketItem>();
                return items.Where(o => o.GroupUId == promotionComboGroupUid && o.GroupBatchUId == groupBatchUId).ToList();
            }
        }

        public virtual bool RemovePromotionComboGroup(RemovePromotionComboGroupModel removeGroup, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (removeGroup == null || removeGroup.PromotionComboGroupUid == 0 || removeGroup.GroupBatchUId == 0)
            {
                msg = "请求参数(套餐修改)无效！";
                return false;
            }
            var groupItems = GetComboGroupItems(removeGroup.PromotionComboGroupUid, removeGroup.GroupBatchUId);
            if (!groupItems.Any()) return false;

            var package = groupItems.First().Package;
            if (package != null && package.IsProductPacked)
            {
                if (!GetPackageProductInput().OnUnpackGroup(package, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }

            InternalItemRemoveRange(groupItems);
            foreach (var groupItem in groupItems)
            {
                ProductManager.ReturnAwaitCaseItem(groupItem.ProductUId, groupItem.Quantity);
            }
            OnItemAndItemsRemoved(groupItems, removeGroup.State, checkoutMode);
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// The counterpart of IncreaseQuantityPromotionComboGroup: each line gives up its share of
        /// the packages removed; removing all packages removes the combo.
        /// </summary>
        public virtual bool DecreaseQuantityPromotionComboGroup(RemovePromotionComboGroupModel modifyGroup, decimal removeQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (removeQuantity < decimal.Zero)
            {
                msg = "请求套餐变更数量无效！";
                return false;
            }
            if (modifyGroup == null || modifyGroup.PromotionComboGroupUid == 0 || modifyGroup.GroupBatchUId == 0)
            {
                msg = "请求参数(套餐修改)无效！";
                return false;
            }
            var groupItems = GetComboGroupItems(modifyGroup.PromotionComboGroupUid, modifyGroup.GroupBatchUId);
            if (!groupItems.Any()) return false;

            var package = groupItems.First().Package;
            if (package == null || package.Qty == null || package.Qty == decimal.Zero)
            {
                return false;
            }
            var packageTotalQty = package.Qty.GetValueOrDefault();
            if (removeQuantity >= packageTotalQty)
            {
                return RemovePromotionComboGroup(modifyGroup, checkoutMode, out msg);
            }
            var newPackageTotal = packageTotalQty - removeQuantity;

            if (package.IsProductPacked)
            {
                if (!GetPackageProductInput().OnRepackGroup(package, packageTotalQty, newPackageTotal, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }

            var removedItems = new List<ShoppingcartItemRemoved>();
            lock (asyncState)
            {
                foreach (var groupItem in groupItems)
                {
                    var temedQuantity = (groupItem.Quantity / packageTotalQty) * removeQuantity;
                    groupItem.Quantity -= temedQuantity;
                    groupItem.ManualAmount = null;
                    ProductManager.ReturnAwaitCaseItem(groupItem.ProductUId, temedQuantity);
                    groupItem.batchCosts = ProductBatchManager.DelProductBatch(groupItem, temedQuantity);
                    removedItems.Add(new ShoppingcartItemRemoved { SourceItem = groupItem, RemoveQuantity = temedQuantity });
                }
                package.Qty = newPackageTotal;
                package.ExpectQty = newPackageTotal;
                AbortCheckout();
            }

            var eventArgs = BuildItemsRemovedEventArgs(removedItems, modifyGroup.State);
            OnItemsRemoved(eventArgs);
            OnShoppingcartChanged(eventArgs, checkoutMode);
            SetSelectedTempItem(groupItems.LastOrDefault());
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// Opens the combo editor over the combo's lines; the chosen products replace the old lines
        /// as one package of the same group batch.
        /// </summary>
        public virtual bool ModifyPromotionComboGroup(ModifyPromotionComboGroupModel modifyGroup, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (modifyGroup == null || modifyGroup.PromotionComboGroupUid == 0 || modifyGroup.GroupBatchUId == 0)
            {
                msg = "请求参数(套餐修改)无效！";
                return false;
            }
            var oldGroupItems = GetComboGroupItems(modifyGroup.PromotionComboGroupUid, modifyGroup.GroupBatchUId);
            if (!oldGroupItems.Any()) return false;
            var package = oldGroupItems.First().Package;

            using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
            {
                var comboGroup = ObjectsContainer.GetObject<IPromotionComboRepository>().GetPromotionComboGroup(modifyGroup.PromotionComboGroupUid);
                if (comboGroup == null) return false;
                var promotionRule = ObjectsContainer.GetObject<IPromotionRuleRepository>().GetPromotionRuleByUId(comboGroup.promotionRuleUId);
                if (promotionRule == null) return false;

                var request = new ComboGroupRequest
                {
                    PromotionComboGroup = comboGroup,
                    Quantity = package?.Qty ?? decimal.One,
                    ThirdCouponInfo = package?.ThirdCouponInfo
                };
                IEnumerable<PackageProductEditorResultItem> toAddItems;
                decimal qty;
                int selectType;
                if (!ChoseComboGroupItems(request, promotionRule, oldGroupItems, out toAddItems, out qty, out selectType, out msg) || toAddItems == null)
                {
                    return false;
                }

                if (package != null)
                {
                    package.Qty = qty;
                    package.ExpectQty = qty;
                }
                var newItems = BuildComboGroup(toAddItems, comboGroup, promotionRule, qty, new BuildComboGroupRequestModel
                {
                    SelectType = selectType,
                    ThirdCouponInfo = package?.ThirdCouponInfo,
                    TicketItemPackage = package
                }).ToList();

                var addedItems = newItems.Where(o => !oldGroupItems.Any(p => p.ProductUId == o.ProductUId)).ToList();
                if (!CheckInventoryForNewItems(addedItems, out msg))
                {
                    return false;
                }

                InternalChangeItems(oldGroupItems, newItems);
                var eventArgs = BuildItemsReplacedEventArgs(oldGroupItems, newItems, modifyGroup.State);
                OnItemsReplaced(eventArgs);
                OnShoppingcartChanged(eventArgs, checkoutMode);
                SetSelectedTempItem(newItems.LastOrDefault());
                Checkout(checkoutMode);
                return true;
            }
        }

        /// <summary>
        /// What the combo editor is asked with, whether a new combo is added or a cart combo is
        /// modified.
        /// </summary>
        private class ComboGroupRequest
        {
            public PromotionComboGroup PromotionComboGroup { get; set; }
            public long? CustomerPassProductUid { get; set; }
            public decimal Quantity { get; set; }
            public ThirdCouponInfo ThirdCouponInfo { get; set; }

            public static implicit operator ComboGroupRequest(AddPromotionComboGroupModel addItem)
            {
                return new ComboGroupRequest
                {
                    PromotionComboGroup = addItem.PromotionComboGroup,
                    CustomerPassProductUid = addItem.CustomerPassProductUid,
                    Quantity = addItem.Quantity,
                    ThirdCouponInfo = addItem.ThirdCouponInfo
                };
            }
        }

        #endregion

        #region 下单

        /// <summary>
        /// The order is placed when its checks pass and no handler of the place-order event breaks
        /// it off; the failing check's message is shown over the given window.
        /// </summary>
        public bool PlaceOrder(IntPtr owner)
        {
            string msg;
            if (!TryPlaceOrder(true, out msg))
            {
                if (!string.IsNullOrEmpty(msg)) MessageController.Alert(new BaseWindowOwner(owner), msg);
                return false;
            }

            var args = new ShoppingcartPlaceOrderEventArgs { Customer = customer, Shoppingcart = shoppingcart };
            OnPlaceOrder(args);
            if (args.IsBreak)
            {
                if (!string.IsNullOrEmpty(args.Message)) MessageController.Alert(new BaseWindowOwner(owner), args.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty cart cannot be ordered; the member's data is loaded first. The full check adds
        /// the coupons of held orders, the stock and the traceability codes.
        /// </summary>
        public virtual bool TryPlaceOrder(bool fullCheck, out string msg)
        {
            msg = string.Empty;
            lock (asyncState)
            {
                if (shoppingcart.Items == null || !shoppingcart.Items.Any())
                {
                    msg = "当前购物车没有商品！".Localize();
                    return false;
                }
            }

            if (!ValidateCustomerForPlaceOrder(out msg)) return false;
            if (!fullCheck) return true;
            if (!ValidateCouponForPlaceOrder(out msg)) return false;
            if (!CheckInventoryForPlaceOrder(out msg)) return false;
            if (!CheckProductTraceCode(out msg)) return false;
            return true;
        }

        #endregion

        #region 清空

        /// <summary>
        /// The cart starts over with a new empty ticket and no member; the reason goes to the log.
        /// </summary>
        protected virtual void Clear(bool userClear, string reason)
        {
            Customer oldCustomer;
            V_Ticket oldShoppingcart;
            lock (asyncState)
            {
                AbortCheckout();
                oldCustomer = customer;
                oldShoppingcart = shoppingcart;
                shoppingcart = new V_Ticket();
                Customer.Current = customer = null;
                selectedTempItem = null;
            }
            LoggerFactory.GetLogger().InfoAsync(reason);
            OnCleared(oldCustomer, oldShoppingcart, userClear);
        }

        #endregion

        #region 会员与库存

        private void RefreshCustomerAttachedInfoResult()
        {
            CustomerAttachedInfo attachedInfo;
            string msg;
            if (CustomerManagerEx.QueryAttachedInfo(customer.UId, out attachedInfo, out msg) && attachedInfo != null)
            {
                customer.AttachedInfoResult = attachedInfo;
                ObjectsContainer.GetObject<ICustomerServices>().RefreshAttachedInfo(customer);
            }
        }

        /// <summary>
        /// Writes the stock of every product in the cart to the log, as the order is placed.
        /// </summary>
        private void RecordProductStockThreadEx()
        {
            try
            {
                List<long> productUIds;
                lock (asyncState)
                {
                    productUIds = shoppingcart.Items?.Select(o => o.ProductUId).Distinct().ToList() ?? new List<long>();
                }
                if (!productUIds.Any()) return;
                using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
                {
                    var products = productRepository.GetPoductListByUids(productUIds);
                    var text = string.Join(";", products.Select(o => string.Format("{0}({1}):{2:0.###}", o.name, o.uId, o.stock)));
                    LoggerFactory.GetLogger().InfoAsync("下单商品库存：" + text);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().InfoAsync("记录商品库存失败！", ex);
            }
        }

        #endregion
    }
}
