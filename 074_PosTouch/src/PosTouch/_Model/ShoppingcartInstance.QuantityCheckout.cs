/*
 * Changes item quantities in the shopping cart (decreasing by predicate or by item, adding or
 * removing one unit, adding and resizing promotion combo groups) and then recalculates discounts
 * through a checkout request. Each change updates items first, raises removed or added events and
 * a cart-changed event, and finally calls Checkout with the caller's mode. Inner calls pass
 * ShoppingcartCheckoutMode.None, so a compound change such as a multi-item decrease triggers only
 * one checkout at the end. Checkout runs CheckoutService synchronously or asynchronously.
 * RefreshShoppingcartWithDiscountResult then replaces the cart's items, totals, coupons and
 * discount details under the shared asyncState lock, and keeps the previous and latest responses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using cn.dalrerio.peltalin.checkout.vo;
using PeltaLin;
using PeltaLin.CheckoutManage;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.PluginManage;
using PeltaLin.UIKit.Controls;

namespace PosTouch._Model
{
    public partial class ShoppingcartInstance : IShoppingcart
    {
        #region 减少商品数量

        /// <summary>
        /// Wraps the arguments in a predicate-based remove model and delegates.
        /// ignoreInsufficientQuantity decides whether a shortfall across the matched items fails
        /// the call or lets it remove whatever is there.
        /// </summary>
        public virtual bool DecreaseQuantity(Predicate<V_TicketItem> match, decimal changedQuantity, bool ignoreInsufficientQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg)
        { 
            var removeModel = new RemoveProductModelWithPredicateQuantity
            {
                IgnoreInsufficientQuantity = ignoreInsufficientQuantity,
                Quantity = changedQuantity, Match = match
            };
            return DecreaseQuantity(removeModel, checkoutMode, out msg);
        }

        /// <summary>
        /// Spreads changedQuantity across the matching items in cart order, then applies each share
        /// through the per-item overload. Example: matches with quantities 2 and 3 and
        /// changedQuantity 4 take all 2 from the first item, leaving 2, and then 2 of the 3 from
        /// the second. Aggregated events and a single checkout follow only if every share succeeds.
        /// </summary>
        public virtual bool DecreaseQuantity(RemoveProductModelWithPredicateQuantity removeModel, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            var match = removeModel.Match;
            var changedQuantity = removeModel.Quantity;
            var ignoreInsufficientQuantity = removeModel.IgnoreInsufficientQuantity;

            var toRemoveItems = new List<V_TicketItem>();
            List<ShoppingcartItemRemoved> removedItems;
            decimal toCheckQuantity;
            ShoppingcartItemsRemovedEventArgs eventArgs;

            // Only the list of matches is built under the lock; the quantity walk and the per-item
            // decreases run after it is released.
            lock (asyncState)
            {
                List<V_TicketItem> items = this.shoppingcart.Items;
                if (items == null)
                {
                    msg = "当前购物车没有商品！".Localize();
                    return false;
                }

                // Matches are collected in cart order, and that order decides which items are
                // drawn down first.
                for (int i = 0; i < items.Count; i++)
                {
                    if (match(items[i]))
                    {
                        toRemoveItems.Add(items[i]);
                    }
                }
            }

            removedItems = new List<ShoppingcartItemRemoved>();
            toCheckQuantity = changedQuantity;
            foreach (var toRemoveItem in toRemoveItems)
            {
                // This item covers the whole remainder: it takes only what is still needed and the
                // walk stops, so later matches stay untouched.
                if (toRemoveItem.Quantity >= toCheckQuantity)
                {
                    removedItems.Add(new ShoppingcartItemRemoved
                    {
                        RemoveQuantity = toCheckQuantity,
                        SourceItem = toRemoveItem,
                    });
                    toCheckQuantity = decimal.Zero;
                    break;
                }

                // This item is smaller than the remainder, so its entire quantity is taken and the
                // remainder shrinks by that amount.
                decimal decreasedQuantity = toRemoveItem.Quantity;
                removedItems.Add(new ShoppingcartItemRemoved
                {
                    RemoveQuantity = decreasedQuantity,
                    SourceItem = toRemoveItem,
                });
                toCheckQuantity -= decreasedQuantity;
            }

            // A positive remainder means the matches together hold less than requested; this also
            // happens when nothing matched and changedQuantity is positive. With the ignore flag
            // set, the smaller total goes ahead.
            if (toCheckQuantity > decimal.Zero && !ignoreInsufficientQuantity)
            {
                msg = "购物车中没有足够商品数量用于扣减！".Localize();
                return false;
            }

            foreach (var removedItem in removedItems)
            {
                // Each share is applied with mode None, so no checkout runs per item. A share
                // equal to the item's whole quantity removes the item through RemoveProduct. On a
                // failure, shares applied earlier stay applied and no aggregated events are
                // raised.
                if (!DecreaseQuantity(removeModel.ToDecreaseQuantity(removedItem.SourceItem, removedItem.RemoveQuantity), ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }

            //rebuild removed item args
            eventArgs = BuildItemsRemovedEventArgs(removedItems, removeModel.State);

            // Trigger ItemRemoved and Changed Events
            OnItemsRemoved(eventArgs);
            // A mode of None still raises both events, but Checkout then does nothing.
            OnShoppingcartChanged(eventArgs, checkoutMode);
            Checkout(checkoutMode);
            msg = string.Empty;
            return true;
        }

        public virtual bool DecreaseQuantity(V_TicketItem shoppingcartItem, decimal changedQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            var removeModel = new RemoveProductModelWithQuantity { Quantity = changedQuantity, Item = shoppingcartItem };
            return DecreaseQuantity(removeModel, checkoutMode, out msg);
        }

        /// <summary>
        /// Rejects a decrease larger than the item's quantity, and removes the item outright when
        /// the decrease equals it. Otherwise it repacks if needed, lowers the quantity, updates
        /// stock and batch costs, writes an operation log, raises events and checks out. Example:
        /// quantity 5, decrease 2 gives a new quantity of 3.
        /// </summary>
        public virtual bool DecreaseQuantity(RemoveProductModelWithQuantity removeModel, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            var shoppingcartItem = removeModel.Item;
            var changedQuantity = removeModel.Quantity;

            if (shoppingcartItem.Quantity < changedQuantity)
            {
                msg = "扣减数量大于当前商品数量！";
                return false;
            }

            // Keeps the quantity from before the change; it is passed to the repack step as the
            // old quantity.
            decimal subtract = shoppingcartItem.Quantity;
     

            decimal num = shoppingcartItem.Quantity - changedQuantity;
            // Equal quantities go to RemoveProduct, which sets msg and raises its own events.
            if (shoppingcartItem.Quantity == changedQuantity)
            {
                return RemoveProduct(shoppingcartItem, checkoutMode, out msg);
            }

            // A packed item is repacked from the old to the new quantity before anything is
            // changed, so a repack failure leaves the item as it was.
            if (shoppingcartItem.IsProductPacked)
            {
                var input = GetPackageProductInput();
                if (!input.OnRepackItem(shoppingcartItem, subtract, num, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }

            long productUId = shoppingcartItem.ProductUId;

            // Clearing ManualAmount means a manually set amount does not carry over to the new
            // quantity.
            shoppingcartItem.Quantity = num;
            shoppingcartItem.ManualAmount = null;


            // Hands the decreased quantity for this product uid back to ProductManager.
            ProductManager.ReturnAwaitCaseItem(productUId, changedQuantity);

            // The batch cost list is replaced by the result of taking changedQuantity off the
            // item's batches.
            shoppingcartItem.batchCosts= ProductBatchManager.DelProductBatch(shoppingcartItem, changedQuantity);

            // The same text becomes the log message and the out msg on success; the alerting
            // wrappers show msg only on failure.
            msg = string.Format("收银员[{0}]商品[{1}]减去{2}份", (object)Cashier.Current.Name, (object)shoppingcartItem.Name, changedQuantity);
            ILogServices objectClass = (ILogServices)ObjectsContainer.GetObject<ILogServices>();
            // Logs the decrease under MINUSPRODUCTNUM with the current customer's uid, the item's
            // subtotal after the change and the decreased quantity.
            InfoLog infoLog = objectClass.ConvertOperateDetailLogToInfoLog(new List<V_TicketItem>()
          {shoppingcartItem},
 EventId.MINUSPRODUCTNUM, new long?(((UserBase)GlobalProperty.CURRENTCUSTOMER).UId), new Decimal?(shoppingcartItem.Subtotal), msg, (HangOrder)null, new Decimal?(changedQuantity), new long?());
            objectClass.UploadOperateLogs(infoLog);


            var itemRemovedEventArgs = BuildItemRemovedEventArgs(shoppingcartItem, changedQuantity, removeModel.State);
            // Trigger ItemRemoved and Changed Events
            OnItemRemoved(itemRemovedEventArgs);
            OnShoppingcartChanged(itemRemovedEventArgs, checkoutMode);
            Checkout(checkoutMode);
            return true;
        }

        /// <summary>
        /// Alerts the user only when the call fails with a non-empty message.
        /// </summary>
        public void RemoveOneUnitProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode)
        {
            string msg;
            if (!RemoveOneUnitProduct(shoppingcartItem, checkoutMode, out msg))
            {
                if (!string.IsNullOrEmpty(msg)) MessageController.Alert(msg);
            }
        }
        public bool RemoveOneUnitProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            var removeModel = new RemoveProductModel { Item = shoppingcartItem };
            return RemoveOneUnitProduct(removeModel, checkoutMode, out msg);
        }
        //删除或减去一个单位
        public bool RemoveOneUnitProduct(RemoveProductModel removeModel, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            
            // Chooses between removing the line and decreasing it by one unit. Weighed items and
            // products whose NotBarcodeProductType is 2 are always removed. Timing products are
            // decreased only while their quantity exceeds AtLeastMinutesFormated. Other products
            // are decreased while their quantity is above one. Example: quantity 3 drops to 2,
            // while quantity 1 or 0.5 removes the line.
            var shoppingcartItem = removeModel.Item;
            var isProductSuccess = false;
            // When BelongProduct is null the null-conditional comparison is false, so only the
            // weight check applies.
            if (IsWeightProductOrWeightBarcodeProduct(shoppingcartItem) || shoppingcartItem.BelongProduct?.NotBarcodeProductType == 2)
            {
                isProductSuccess = RemoveProduct(removeModel, checkoutMode, out msg);
            }
            else
            {
                V_TimingProduct timingProduct;
                if (IsTimingProduct(shoppingcartItem.ProductUId, out timingProduct))
                {
                    // Example: with AtLeastMinutesFormated 30, a quantity of 45 is decreased and a
                    // quantity of 30 removes the item.
                    if (shoppingcartItem.Quantity > timingProduct.AtLeastMinutesFormated)
                    {
                        isProductSuccess = DecreaseQuantity(removeModel.ToRemoveOneUnit(), checkoutMode, out msg);
                    }
                    else
                    {
                        isProductSuccess = RemoveProduct(removeModel, checkoutMode, out msg);
                    }
                }
                else
                {
                    if (shoppingcartItem.Quantity > decimal.One)
                    {
                        isProductSuccess = DecreaseQuantity(removeModel.ToRemoveOneUnit(), checkoutMode, out msg);
                    }
                    else
                    {
                        isProductSuccess = RemoveProduct(removeModel, checkoutMode, out msg);
                    }
                }
            }
            
            return isProductSuccess;
        }


        #endregion

        #region 增加商品数量
        public virtual void AddOneUnitProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode)
        {
            string msg;
            if (!AddOneUnitProduct(shoppingcartItem, checkoutMode, out msg))
            {
                if (!string.IsNullOrEmpty(msg)) MessageController.Alert(msg);
            }
        }
        /// <summary>
        /// Weighed items cannot be increased here. Timing products and regular products both go
        /// through IncreaseQuantity with exactly one.
        /// </summary>
        public virtual bool AddOneUnitProduct(V_TicketItem shoppingcartItem, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            if (IsWeightProductOrWeightBarcodeProduct(shoppingcartItem))
            {
                msg = "称重商品不允许直接修改数量！";
                return false;
            }

            if (IsTimingProduct(shoppingcartItem.ProductUId))
            {
                return IncreaseQuantity(shoppingcartItem, decimal.One, checkoutMode, out msg);
            }
            return IncreaseQuantity(shoppingcartItem, decimal.One, checkoutMode, out msg);
        }

        #endregion

        #region 选择商品属性

        #region 检查是否有商品属性包
        /// <summary>
        /// A null product returns false with an empty package array instead of null.
        /// </summary>
        public bool HasProductAttributePackage(Product product, out IEnumerable<ProductAttributePackage> attributePackages)
        {
            attributePackages = new ProductAttributePackage[0];
            if (product == null) return false;
            return HasProductAttributePackage(product.uId, out attributePackages);
        }
        public bool HasProductAttributePackage(long productUId, out IEnumerable<ProductAttributePackage> attributePackages)
        {
            // A null or empty repository result both count as having no attribute packages.
            attributePackages = productAttributeRepository.GetProductAttributePackage(productUId);
            return attributePackages != null && attributePackages.Any();
        }
        #endregion

        #region 检查是否有属性需要挑选
        public bool HasRequestProductAttributePackage(Product product)
        {
            IEnumerable<ProductAttributePackage> attributePackages;
            return HasRequestProductAttributePackage(product, out attributePackages);
        }

        /// <summary>
        /// When there are no packages this returns false, and attributePackages holds what the
        /// lookup returned.
        /// </summary>
        public bool HasRequestProductAttributePackage(Product product, out IEnumerable<ProductAttributePackage> attributePackages)
        {
            if (HasProductAttributePackage(product, out attributePackages))
            {
                return HasRequestProductAttributePackage(attributePackages);
            }

            return false;
        }


        /// <summary>
        /// Returns true as soon as any package has PackageType 3 or 4; null or empty input returns
        /// false.
        /// </summary>
        public bool HasRequestProductAttributePackage(IEnumerable<ProductAttributePackage> attributePackages)
        {
            if (attributePackages == null) return false;
            foreach (var attributePackage in attributePackages)
            {
                if (attributePackage.PackageType == 3 || attributePackage.PackageType == 4)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion


        public V_TicketItem ChoseProductAttribute(AddProductModel addProductModel, bool batchAdd, IEnumerable<ProductAttributePackage> attributePackages)
        {
            return null;
        }
        #endregion




        #region 结帐

        /// <summary>
        /// Both results are set only when a valid response is applied; PreviousCheckoutResult holds
        /// the response that the latest one replaced.
        /// </summary>
        public CheckoutResponseModel PreviousCheckoutResult { get; private set; }
        public CheckoutResponseModel LastCheckoutResult { get; private set; }

        /// <summary>
        /// Any mode other than AsyncCheckout or SyncCheckout, including None, skips recalculation.
        /// </summary>
        public void Checkout(ShoppingcartCheckoutMode checkoutMode)
        {
            if (checkoutMode == ShoppingcartCheckoutMode.AsyncCheckout)
            {
                RefreshCheckoutAsync();
            }
            else if (checkoutMode == ShoppingcartCheckoutMode.SyncCheckout)
            {
                RefreshCheckout();
            }
        }

        public void AbortCheckout()
        {
            checkoutRequestModel.Abort();
        }


        private void RefreshShoppingcartWithDiscountResult(CheckoutResponseModel response)
        {
            // Invalid is checked before the lock is taken and again while it is held, so cart
            // state is replaced only by a response that is still valid under the lock.
            if (response == null || response.Invalid()) return;
            lock (asyncState)
            {
                if (response.Invalid()) return;
                PreviousCheckoutResult = LastCheckoutResult;
                LastCheckoutResult = response;
                decimal totalQuantity;
                // The cart's item list and total quantity are taken from the response and replace
                // the cart's own values, along with amounts, discounts, coupons and shopping-card
                // costs.
                var items = response.GetShoppingcartItems(out totalQuantity);
                shoppingcart.Quantity = totalQuantity;
                shoppingcart.Items = items;
                shoppingcart.TotalAmount = response.GetOrderAmount();
                shoppingcart.UnpaidAmount = response.GetUnpaidAmount();

                shoppingcart.DiscountResult = response.DiscountResult;
                shoppingcart.OriginalTotalAmount = response.DiscountResult.TotalBasketOriginalAmount;

               

                shoppingcart.UsedCoupons = response.GetUsedCoupons();
                shoppingcart.ShoppingCardCostList = response.GetUsedshoppingCards();
                shoppingcart.TicketDiscountDetails = response.TicketDiscountDetails;
                V_CalculateDiscountResult.SetResult(response.GetCalculateDiscountResult());
            }

            // Refreshing the selected item and raising CheckoutResponsed happen after the lock is
            // released, so handlers do not run while holding asyncState.
            RefreshSelectedItemWithDiscountResult();
            OnCheckoutResponsed(new ShoppingcartCheckoutResponsedEventArgs { CheckoutResponse = response, Customer = customer, Shoppingcart = shoppingcart });
        }

        /// <summary>
        /// Continuation for the async checkout. Faulted or cancelled tasks are dropped without
        /// changing the cart, and exceptions while applying the result are logged and swallowed.
        /// </summary>
        private void RefreshShoppingcartWithDiscountResult(Task<CheckoutResponseModel> task)
        {
            try
            {
                if (task == null) return;
                if (task.IsFaulted || task.IsCanceled)
                {
                    return;
                }

                var result = task.Result;
                RefreshShoppingcartWithDiscountResult(result);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().InfoAsync("获取促销结果失败！", ex);
            }
        }
        /// <summary>
        /// 刷新购物车促销结果异步请求
        /// </summary>
        public void RefreshCheckoutAsync()
        {
            try
            {
                // Reset loads the current cart and customer into the shared request model before
                // the service is called. The thread connection is disposed once the call has
                // started, not when the task finishes.
                using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
                {
                    checkoutRequestModel.Reset(shoppingcart, customer);
                    CheckoutService service = new CheckoutService();
                    // The continuation can run on another thread after this method returns, which
                    // is why applying the result takes asyncState.
                    service.CheckoutAsync(checkoutRequestModel).ContinueWith(RefreshShoppingcartWithDiscountResult);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().InfoAsync("刷新促销失败！", ex);
            }
        }

        protected void RefreshCheckout()
        {
            try
            {
                // Same request as the async path, but the response is applied on the calling
                // thread before returning. An exception is logged and leaves the cart unchanged.
                using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
                {
                    checkoutRequestModel.Reset(shoppingcart, customer);
                    CheckoutService service = new CheckoutService();
                    CheckoutResponseModel response = service.Checkout(checkoutRequestModel);
                    RefreshShoppingcartWithDiscountResult(response);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().InfoAsync("刷新促销失败！", ex);
            }
        }
        #endregion

        #region 购物车显示折扣
        /// <summary>
        /// 获取促销改价项目
        /// </summary>
        /// <returns></returns>
        public List<PromotionMatch> GetPromotionMatchs()
        {
            // Before any checkout has completed, an empty list is returned instead of null.
            if (LastCheckoutResult == null) return new List<PromotionMatch>();
            return LastCheckoutResult.GetPromotionMatchs();
        }

        /// <summary>
        /// 取消点击的促销信息
        /// </summary>
        /// <param name="discountDisplayItem"></param>
        public void SetDisableDiscountItem(DiscountDisplayItem discountDisplayItem)
        {

            
            // A coupon entry is disabled by removing the coupon with the same code and checking
            // out synchronously; if no coupon matches, nothing happens.
            if (discountDisplayItem.IsCoupon)
            {
                var promotionCoupon =
                  shoppingcart.Coupons.FirstOrDefault(
                      o => o.Code == discountDisplayItem.CouponCode);
                if (promotionCoupon != null)
                {
                    shoppingcart.Coupons.Remove(promotionCoupon);
                    Checkout(ShoppingcartCheckoutMode.SyncCheckout);
                }

            }
            else
            {
                // Other discounts are marked disabled on the existing request model and
                // recalculated asynchronously without Reset, so the request keeps its previous
                // cart contents.
                checkoutRequestModel.DisableDiscountItem(discountDisplayItem);
                CheckoutService service = new CheckoutService();
                service.CheckoutAsync(checkoutRequestModel).ContinueWith(RefreshShoppingcartWithDiscountResult);
            }
        }
        #endregion

        #region 验证优惠券


        public bool ValidateCouponForPlaceOrder(out string msg)
        {
            msg = string.Empty;
            // Carts with no hang-order temp uids skip the coupon check and pass.
            if (shoppingcart.hangOrderTempUids == null || !shoppingcart.hangOrderTempUids.Any()) return true;
            CouponCheckState couponCheck = new CouponCheckState();
            couponCheck.errorMsg = "";
            // CheckCoupons runs behind a waiting dialog; when it reports failure, its error
            // message is returned.
            if (!WaitingWorkerThread.Lock("优惠券".Localize(), "正在检测优惠券状态，请稍后...".Localize(), couponCheck.CheckCoupons))
            {
                msg = couponCheck.errorMsg;
                return false;
            }
            return true;
        }
        #endregion
        #region 组合套餐
        /// <summary>
        /// Defaults to asynchronous checkout and alerts with the message only when adding fails and
        /// a message was set.
        /// </summary>
        public virtual bool AddPromotionComboGroup(AddPromotionComboGroupModel addItem, ShoppingcartCheckoutMode checkoutMode = ShoppingcartCheckoutMode.AsyncCheckout)
        {
            string msg;
            if (!AddPromotionComboGroup(addItem, checkoutMode, out msg))
            {
                if (!string.IsNullOrEmpty(msg)) MessageController.Alert(addItem, msg);
                return false;
            }
            return true;
        }
        public virtual bool AddPromotionComboGroup(AddPromotionComboGroupModel addItem, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            decimal qty;
            return AddPromotionComboGroup(addItem, checkoutMode, out qty, out msg);
        }
        /// <summary>
        /// Looks up the promotion rule, checks the customer, lets the items and package quantity be
        /// chosen, builds the cart items, and checks sale restrictions and inventory. Only then
        /// does it add the items, apply coupons, select the last item, raise events and check out.
        /// A missing model, combo group or rule, or a failed customer check, returns false with an
        /// empty msg.
        /// </summary>
        public virtual bool AddPromotionComboGroup(AddPromotionComboGroupModel addItem, ShoppingcartCheckoutMode checkoutMode, out decimal qty, out string msg)
        {
            msg = string.Empty;
            qty = default(decimal);
            if (addItem == null) return false;
            var comboGroup = addItem.PromotionComboGroup;
            if (comboGroup == null) return false;

            using (DBThreadConnection.GetThreadConnection(Databases.POSDB))
            {
                IPromotionRuleRepository promotionRuleRepository = ObjectsContainer.GetObject<IPromotionRuleRepository>();

                var promotionRule = promotionRuleRepository.GetPromotionRuleByUId(comboGroup.promotionRuleUId);
                if (promotionRule == null) return false;

                if (!InternalCheckComboGroupForCustomer(promotionRule, addItem))
                {
                    return false;
                }

                IEnumerable<PackageProductEditorResultItem> toAddItems;
                int selectType;
                // qty comes from the selection step and is used both to build the group and to cap
                // the coupons used.
                if (!ChoseComboGroupItems(addItem, promotionRule, out toAddItems, out qty, out selectType, out msg) || toAddItems == null)
                {
                    return false;
                }

                IEnumerable<V_TicketItem> shoppingcartItems = BuildComboGroup(toAddItems, comboGroup, promotionRule, qty,
                    new BuildComboGroupRequestModel
                    {
                        AddItem = addItem,
                        ThirdCouponInfo = addItem.ThirdCouponInfo,
                        SelectType = selectType,
                        IsOpenTableProduct = addItem.IsOpenTableProduct,
                        OrderBatchUid = addItem.OrderBatchUid
                    });

                // Restriction and inventory checks run before InternalAddItems, so a failure adds
                // nothing to the cart.
                var productUIds = shoppingcartItems.Select(o => o.ProductUId).ToList();
                if (!CheckDisableSalePassProduct(productUIds, out msg))
                {
                    return false;
                }

                if (!CheckInventoryForNewItems(shoppingcartItems, out msg))
                {
                    return false;
                }

                InternalAddItems(shoppingcartItems);  //添加商品

                SetUsedCoupons(addItem, qty);  //添加优惠券

                //set active shoppingcart item
                SetSelectedTempItem(shoppingcartItems.LastOrDefault());

                // The added items and the model's State are passed on together with the checkout
                // mode for the added and changed notifications.
                OnItemAndItemsAdded(shoppingcartItems, addItem.State, checkoutMode);
                Checkout(checkoutMode);


                return true;

            }
        }

        #endregion

        #region 修改组合套餐
        public virtual bool AddOneUnitPromotionComboGroup(ModifyPromotionComboGroupModel modifyGroup, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            return IncreaseQuantityPromotionComboGroup(modifyGroup, decimal.One, checkoutMode, out msg);
        }
        /// <summary>
        /// Grows every item of an existing combo group in proportion to its share of one package.
        /// Example: package Qty 2, item quantity 4 and changeQuantity 1 add 4/2×1 = 2 to that item
        /// and raise the package total to 3. Negative changes are rejected; zero is allowed.
        /// </summary>
        public virtual bool IncreaseQuantityPromotionComboGroup(ModifyPromotionComboGroupModel modifyGroup, decimal changeQuantity, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            msg = string.Empty;
            if (changeQuantity < decimal.Zero)
            {
                msg = "请求套餐变更数量无效！";
                return false;
            }


            List<V_TicketItem> oldGroupItems;

            lock (asyncState)
            {
                // A group is identified by both its combo group uid and its batch uid, so a zero
                // for either is rejected.
                if (modifyGroup == null || modifyGroup.PromotionComboGroupUid == 0 || modifyGroup.GroupBatchUId==0)
                {
                    msg = "请求参数(套餐修改)无效！";
                    return false;
                }

                List<V_TicketItem> items = shoppingcart?.Items;
                if (items == null)
                {
                    msg = "购物车没有任何商品，请确认！";
                    return false;
                }
                oldGroupItems = items.Where(o => o.GroupUId == modifyGroup.PromotionComboGroupUid && o.GroupBatchUId == modifyGroup.GroupBatchUId).ToList();
            }


            // No matching group items returns false with an empty msg.
            if (oldGroupItems == null || !oldGroupItems.Any()) return false;

            var package = oldGroupItems.FirstOrDefault()?.Package;
            // The package is read from the first group item; a null or zero Qty is rejected, which
            // keeps the division below from dividing by zero.
            if (package == null || package.Qty == null || package.Qty == decimal.Zero)
            {
                return false;
            }

            var packageTotalQty = package.Qty.GetValueOrDefault();
            var newPackageTotal = packageTotalQty + changeQuantity;

            //Fire Item Added Events after updating
            List<ShoppingcartItemAdded> changedItems = new List<ShoppingcartItemAdded>();

            lock (asyncState)
            {
                // Inventory is checked for every item before any quantity changes, so one shortage
                // leaves the whole group untouched.
                foreach (var groupItem in oldGroupItems)
                {
                    var temedQuantity = (groupItem.Quantity / package.Qty.GetValueOrDefault(decimal.One)) * changeQuantity;
                    if (!CheckInventoryForChangeItem(groupItem.BelongProduct, temedQuantity, out msg))
                    {
                        return false;
                    }
                }

                foreach (var groupItem in oldGroupItems)
                {
                    var temedQuantity = (groupItem.Quantity / package.Qty.GetValueOrDefault(decimal.One)) * changeQuantity;

                    // Each item is increased with mode None, so the single checkout at the end
                    // covers the whole group.
                    IncreaseQuantity(groupItem, temedQuantity, ShoppingcartCheckoutMode.None, out msg);

                    // Every group item is pointed at the same package instance, whose Qty and
                    // ExpectQty are then set to the new total.
                    groupItem.Package = package;
                    changedItems.Add(new ShoppingcartItemAdded { ChangedItem = groupItem, AddQuantity = temedQuantity });
                }

                package.Qty = newPackageTotal;
                package.ExpectQty = newPackageTotal;
            }

            //if need repack by manual amount
            if (package.IsProductPacked)
            {
                // Repacking receives the old and new package totals after the item quantities have
                // already been raised; on failure the method returns before any events are raised.
                var input = GetPackageProductInput();
                if (!input.OnRepackGroup(package, packageTotalQty, newPackageTotal, ShoppingcartCheckoutMode.None, out msg))
                {
                    return false;
                }
            }


            // One aggregated added event is raised for all items, using the per-item quantities
            // computed above.
            var eventArgs = BuildItemsAddedEventArgs(changedItems, modifyGroup.State);
            OnItemsAdded(eventArgs);
            OnShoppingcartChanged(eventArgs, checkoutMode);

            //set active shoppingcart item
            SetSelectedTempItem(oldGroupItems.LastOrDefault());
            Checkout(checkoutMode);
            return true;
        }
        /// <summary>
        /// Uses at most one coupon per package, with the count truncated to an integer. Example:
        /// qty 2 with 3 coupons appends the first 2; qty 1.5 appends 1; qty 3 or more appends all.
        /// Coupons are appended with mode None, so the group's own checkout covers them.
        /// </summary>
        private void SetUsedCoupons(AddPromotionComboGroupModel addItem, decimal packageQty)
        {
            if (addItem.PeltaLinCoupons != null && addItem.PeltaLinCoupons.Any())
            {
                if (packageQty < addItem.PeltaLinCoupons.Count())
                {
                    var useCoupons = addItem.PeltaLinCoupons.Take((int)packageQty).ToList();
                    AppendCoupon(useCoupons, ShoppingcartCheckoutMode.None);
                }
                else
                {
                    AppendCoupon(addItem.PeltaLinCoupons, ShoppingcartCheckoutMode.None);
                }
            }
        }
        #endregion

        #region 删除套餐
        /// <summary>
        /// Removing one unit of a combo group is a decrease of the whole group by one package.
        /// </summary>
        public virtual bool RemoveOneUnitPromotionComboGroup(RemovePromotionComboGroupModel modifyGroup, ShoppingcartCheckoutMode checkoutMode, out string msg)
        {
            return DecreaseQuantityPromotionComboGroup(modifyGroup, decimal.One, checkoutMode, out msg);
        }
        #endregion

    }
}
