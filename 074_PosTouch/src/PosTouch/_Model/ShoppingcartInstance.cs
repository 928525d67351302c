using log4net;
using Newtonsoft.Json;
using PosCheckout;
using PeltaLin;
using PeltaLin.CheckoutManage;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PosTouch._Model
{
    public partial class ShoppingcartInstance : IShoppingcart
    {
        /// <summary>
        /// The ticket being built. Only Init assigns it and the constructor leaves it null, so Init
        /// must run before the amount, item, guider or settings members dereference it.
        /// </summary>
        protected V_Ticket shoppingcart;
        protected Customer customer;
        /// <summary>
        /// These services are resolved from InstanceFactory once per instance, when its fields are
        /// initialised.
        /// </summary>
        protected PeltaLin.Domain.Repositories.IProductRepository productRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<PeltaLin.Domain.Repositories.IProductRepository>(null);
        protected ISystemSettingRepository settingRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<ISystemSettingRepository>(null);
        protected IUserConfigRepository userConfigRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<IUserConfigRepository>(null);
            
        protected IProductServices productServices = PeltaLin.Core.InstanceFactory.Current.GetInstance<IProductServices>(null);
        protected IUserOptionRepository userOptionRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<IUserOptionRepository>(null);
        protected PeltaLin.Domain.Repositories.ICateRepository cateRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<ICateRepository>(null);

        /// <summary>
        /// The lock that every list change and both iterators in this file take. It is public, so
        /// outside code can take the same lock around its own reads of Items.
        /// </summary>
        public readonly object asyncState = new object();
        public readonly IMessageController MessageController = PeltaLin.Core.InstanceFactory.Current.GetInstance<IMessageController>(null, true);
        private IProductAttributeRepository productAttributeRepository = ObjectsContainer.GetObject<IProductAttributeRepository>();
        private PeltaLin.CheckoutManage.CheckoutRequestModel checkoutRequestModel = new PeltaLin.CheckoutManage.CheckoutRequestModel();
        protected readonly IProductUnitRepository productUnitRepository = PeltaLin.Core.InstanceFactory.Current.GetInstance<IProductUnitRepository>(null);


        /// <summary>
        /// The constructor only sets up coupon scanning. The ticket and customer arrive later
        /// through Init.
        /// </summary>
        public ShoppingcartInstance()
        {
            InitCouponInput();
        }

        protected void InitCouponInput()
        {
            couponProductInput = NewCouponProductInput();
            thridCouponProductInput = new ThridCouponProductInput();
            // Gives the third-party coupon input a reference back to this cart.
            thridCouponProductInput.ShoppingcartInstance = this;
            // The lambdas read this instance's fields when the key is resolved, so these two keys
            // give this cart's current coupon inputs.
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfExitReplace<IFastCouponScan>(() => couponProductInput, "pospalcoupon");
            PeltaLin.Core.InstanceFactory.Current.MapDelegateIfExitReplace<IFastCouponScan>(() => thridCouponProductInput, "thirdCoupon");

        }


        private IFastCouponScan couponProductInput;
        private ThridCouponProductInput thridCouponProductInput;
        private V_TicketItem selectedTempItem;

        /// <summary>
        /// Stores the references as they are given; nothing is copied or checked.
        /// </summary>
        public void Init(V_Ticket shoppingcart, Customer customer)
        {
            this.shoppingcart = shoppingcart;
            this.customer = customer;
        }

        public V_Ticket Shoppingcart
        {
            get
            {
                return this.shoppingcart;
            }
        }

        public Customer Customer
        {
            get
            {
                return this.customer;
            }
        }

        /// <summary>
        /// Builds the InstanceFactory key for an industry-specific cart. Coffee gives
        /// "ShoppingcartInstance_Coffee" and Retail with fashion gives
        /// "ShoppingcartInstance_Retail_fashion".
        /// </summary>
        public static string GetShoppingcartInstanceKey(IndustryVersion industry, PeltaLin.Domain.Objects.SecondIndustryVersion secondIndustry)
        {
            switch (industry)
            {
                case IndustryVersion.Coffee: return string.Format("ShoppingcartInstance_{0}", industry);
                case IndustryVersion.Pet: return string.Format("ShoppingcartInstance_{0}", industry);
                case IndustryVersion.Retail:
                    if (secondIndustry == SecondIndustryVersion.fashion)
                        return string.Format("ShoppingcartInstance_{0}_{1}", industry, secondIndustry);

                    // Retail with any other second industry leaves the switch here and falls
                    // through to the empty key, the same as industries not listed.
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Resolves the cart registered under the key from GetShoppingcartInstanceKey, passing
        /// string.Empty on to InstanceFactory.GetObject for industries that have no key.
        /// </summary>
        public static ShoppingcartInstance GetShoppingcartInstance(IndustryVersion industry, PeltaLin.Domain.Objects.SecondIndustryVersion secondIndustry)
        {
            string objectKey = GetShoppingcartInstanceKey(industry, secondIndustry);
            ShoppingcartInstance shoppingcartInstance = InstanceFactory.GetObject<ShoppingcartInstance>(objectKey);

            return shoppingcartInstance;
        }

        /// <summary>
        /// A virtual factory: each call returns a new ShoppingcartProductHandler bound to this
        /// cart. Subclasses can return their own handler.
        /// </summary>
        public virtual IProductHandler GetProductHandler()
        {
            return new ShoppingcartProductHandler(this);
        }


        /// <summary>
        /// Each call returns a new fixed-charge package input for this cart, and subclasses may
        /// override it.
        /// </summary>
        public virtual IPackageProductInput GetPackageProductInput() {
            return new ProductPackageFixedChargeInput(this);
        }

        public decimal GetUnpaidAmount()
        {
            return this.shoppingcart.UnpaidAmount;
        }

        public decimal GetTotalAmount()
        {
            return this.shoppingcart.TotalAmount;
        }


        /// <summary>
        /// A null item is ignored here, but InternalAddItems does not check the elements of a
        /// sequence for null.
        /// </summary>
        protected void InternalAddItem(V_TicketItem item)
        {
            if (item == null) { return; }

            this.InternalAddItems(new[] { item });
        }

        protected void InternalAddItems(IEnumerable<V_TicketItem> items)
        {
            if (items == null) return;
            // An empty sequence returns before the lock, so SelectedItem stays the same and
            // AbortCheckout is not called.
            if (!items.Any()) { return; }

            lock (this.asyncState)
            {
                // A ticket with a null Items list gets a new list, so the first add always has
                // somewhere to go.
                if (this.shoppingcart.Items == null)
                {
                    this.shoppingcart.Items = new List<V_TicketItem>();
                }
                this.shoppingcart.Items.AddRange(items);
                // The last element of the batch becomes the selected item. For a batch of [A, B,
                // C], C is selected.
                this.shoppingcart.SelectedItem = items.LastOrDefault();
                this.AbortCheckout();
            }
        }

        protected void InternalChangeItem(V_TicketItem oldItem, V_TicketItem newItem)
        {
            this.InternalChangeItems(new[] { oldItem }, new[] { newItem });
        }

        /// <summary>
        /// Replaces oldItems with newItems in the list. Items found in both stay where they are,
        /// items only in oldItems are removed, and items only in newItems are appended.
        /// SelectedItem is not changed here.
        /// </summary>
        protected void InternalChangeItems(IEnumerable<V_TicketItem> oldItems, IEnumerable<V_TicketItem> newItems)
        {
            if (newItems == null) return;
            if (!newItems.Any()) { return; }

            lock (this.asyncState)
            {
                var items = this.shoppingcart.Items;
                // With no list yet, there is nothing to replace, so newItems becomes the whole
                // list and oldItems is ignored.
                if (items == null)
                {
                    this.shoppingcart.Items = items = new List<V_TicketItem>();
                    items.AddRange(newItems);
                    this.AbortCheckout();
                    return;
                }
                else if (items == oldItems || newItems == items) return;

                var addItems = newItems.ToList();
                if (oldItems != null)
                {
                    foreach (var item in oldItems)
                    {
                        if (item != null)
                        {
                            // Contains uses V_TicketItem equality. With old {A, B} and new {B, C},
                            // A is removed, B keeps its place and is dropped from addItems, and
                            // only C is appended.
                            if (newItems.Contains(item))
                            {
                                addItems.Remove(item);
                            }
                            else
                            {
                                items.Remove(item);
                            }
                        }
                    }
                }
                // New items go at the end of the list, not at the position of the items they
                // replace.
                items.AddRange(addItems);
                this.AbortCheckout();
            }
        }

        public void ItemRemove(V_TicketItem item)
        {
            this.InternalItemRemove(item);
        }

        protected void InternalItemRemove(V_TicketItem item)
        {
            this.InternalItemRemoveRange(new[] { item });
        }

        /// <summary>
        /// A negative index is ignored. An index at or past Count reaches List.RemoveAt, which
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        protected void InternalItemRemoveAt(int index)
        {
            if (index >= 0)
            {
                lock (this.asyncState)
                {
                    var items = this.shoppingcart.Items;
                    if (items == null) return;

                    items.RemoveAt(index);
                    this.AbortCheckout();
                }
            }
        }

        protected void InternalItemRemoveRange(int index, int count)
        {
            if (index >= 0 && count > 0)
            {
                lock (this.asyncState)
                {
                    var items = this.shoppingcart.Items;
                    if (items == null) return;

                    int length = items.Count;
                    // A range that runs past the end is skipped without error. With 5 items, index
                    // 3 and count 3, 5 − 3 = 2 < 3, so nothing is removed and AbortCheckout is not
                    // called.
                    if (length - index < count) return;

                    items.RemoveRange(index, count);
                    this.AbortCheckout();
                }
            }
        }

        /// <summary>
        /// Each item is removed with List.Remove, which takes out the first equal entry. Items that
        /// are not in the list are skipped, but AbortCheckout still runs.
        /// </summary>
        protected void InternalItemRemoveRange(IEnumerable<V_TicketItem> items)
        {
            if (items == null) return;

            lock (this.asyncState)
            {
                var lists = this.shoppingcart.Items;
                if (lists == null)
                {
                    return;
                }

                var removeItems = items;
                // If the caller passes the cart's own list, a snapshot is enumerated instead,
                // because removing from a List while enumerating it throws
                // InvalidOperationException.
                if (lists == items) removeItems = items.ToList();

                foreach (var item in removeItems)
                {
                    lists.Remove(item);
                }

                this.AbortCheckout();
            }
        }

        public void RemoveAll(Predicate<V_TicketItem> match)
        {
            this.InternalItemRemoveAll(match);
        }

        /// <summary>
        /// List.RemoveAll removes every match, and AbortCheckout runs even if no item matched.
        /// </summary>
        protected void InternalItemRemoveAll(Predicate<V_TicketItem> match)
        {
            if (match == null) return;

            lock (this.asyncState)
            {
                var items = this.shoppingcart.Items;
                if (items == null) return;

                items.RemoveAll(match);
                this.AbortCheckout();
            }
        }

        /// <summary>
        /// Returns the first item for which the predicate, given the ticket, the item and its
        /// index, returns true. It returns null if there is no match, the list is null or the
        /// predicate is null.
        /// </summary>
        public V_TicketItem First(Func<V_Ticket, V_TicketItem, int, bool> action)
        {
            if (action == null) return null;

            lock (this.asyncState)
            {
                var lists = this.shoppingcart.Items;
                if (lists == null) return null;

                // The predicate runs while the lock is held. Because lock is reentrant, the same
                // thread can call the Internal* methods from inside it, and those calls would
                // shift the indices this loop walks.
                for (int i = 0; i < lists.Count; i++)
                {
                    V_TicketItem item = lists[i];
                    if (action(this.shoppingcart, item, i))
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Calls the action for each item in order, under the lock. Count is read again on each
        /// pass, so changes the action makes to the list change how far the loop goes.
        /// </summary>
        public void ForEach(Action<V_Ticket, V_TicketItem, int> action)
        {
            if (action == null) return;

            lock (this.asyncState)
            {
                var lists = this.shoppingcart.Items;
                if (lists == null) return;

                for (int i = 0; i < lists.Count; i++)
                {
                    action(this.shoppingcart, lists[i], i);
                }
            }
        }

        /// <summary>
        /// Sets a new sell price on the product and returns whether it changed. The lambda passed
        /// to PeltalinApplication.Invoke reports success through the captured result variable.
        /// </summary>
        public bool CurrentPrice(BaseWindowOwner owner, Product p, BarcodeInfo barcodeInfo)
        {
            bool result = false;

            PeltalinApplication.Invoke(() =>
            {
                // When the barcode carries a sale price, that price is applied directly and the
                // editor is not shown. A null barcodeInfo leads to the editor path.
                var price = barcodeInfo?.GetSalePrice();
                if (price != null)
                {
                    // This local shadows the userConfigRepository field and is resolved from
                    // ObjectsContainer on each call.
                    var userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>();
                    var b= userConfigRepository.EqualsValue(UserConfigKeys.LIMITMAXSELLPRICE, "1");
                    // The price may only be raised when LIMITMAXSELLPRICE is not "1". With the
                    // limit on and a sell price of 10, a barcode price of 12 shows the message and
                    // returns false, while 8 sets the price to 8 and returns true.
                    if (p.sellPrice < price && b)
                    {
                        AppMessageBox.Show("改价限制只能改低不能改高！");
                    }
                    else
                    {
                        p.sellPrice = price.GetValueOrDefault();
                        result = true;
                    }
                    // Returning here ends the lambda, so the barcode path never reaches the editor
                    // event.
                    return;
                }

                // With no barcode price, a RequerstProductCurrentPriceEditorEvent is raised. Its
                // handler sets IsSuccessed and ProductNewSellPrice on args, and the
                // LIMITMAXSELLPRICE check is not applied to that value.
                RequerstProductCurrentPriceEditorArgs args = new  RequerstProductCurrentPriceEditorArgs();
                args.Owner = owner;
                args.ProductName = p.name;
                args.ProductSellPrice = p.sellPrice;
                args.ProductUId = p.uId;

                new RequerstProductCurrentPriceEditorEvent().RaiseEvent(args);

                if (args.IsSuccessed)
                {
                    p.sellPrice = args.ProductNewSellPrice;
                    result = true;
                }
            });

            return result;
        }



        /// <summary>
        /// Offers to pay for the product with points. It returns without asking when there is no
        /// customer or the customer has UId 0, no points, the feature is off, there is no rule, or
        /// too few points. For example, with pointExchangeOneProduct at 100, a customer with 80
        /// points is not asked.
        /// </summary>
        public void CheckExchangeProductByPoint(Product product)
        {
            if (this.customer == null) return;

            if (this.customer.UId == 0) return;
            if (customer.Point <= 0) return;
            if (!GlobalProperty.EnableExchangeProduct) return;
            var rule = GlobalProperty.CUSTOMERPOINTRULE;
            if (rule == null) return;
            if (rule.pointExchangeOneProduct > customer.Point)
            {
                return;
            }
            long productUId = product.uId;
            // IsCheckExchangeProduct is set once a qualifying product is found, so the prompt
            // appears at most once per ticket until that flag is reset.
            if (!this.shoppingcart.Settings.IsCheckExchangeProduct)
            {
                if (CustomerPointExchangeProductManager.IsExistsCustomerPointExchangeProduct(productUId, customer.Point))
                {
                    this.shoppingcart.Settings.IsCheckExchangeProduct = true;
                    // ApplyCustomerPoint is true only when the dialog returns OK. Any other
                    // result, including a cancel, stores false.
                    this.shoppingcart.Settings.ApplyCustomerPoint = AppMessageBox.ShowUsePointCard(customer.Point, product.name) == DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// Adds a next-visit reminder to an item. This only happens for the Pet industry, for an
        /// item that has no reminder yet, and for a product whose reminder has cycleDays above
        /// zero.
        /// </summary>
        public void SetCustomerNextConsumptionReminder(V_TicketItem shoppingcartItem)
        {
            if (shoppingcartItem != null && PosClientContext.IndustryVersion == IndustryVersion.Pet && shoppingcartItem.ticketItemNextConsumptionReminder == null)
            {
                var productReminderRepository = ObjectsContainer.GetObject<IProductReminderRepository>();
                var productReminderTool = productReminderRepository.GetProductReminder(shoppingcartItem.ProductUId);
                if (productReminderTool != null && productReminderTool.cycleDays > 0)
                {
                    /// 这里存在一个宠物数量的限制问题
                    /// 关联宠物是多个就无法确定是谁的项目
                    shoppingcartItem.ticketItemNextConsumptionReminder = new TicketNextConsumptionReminder();
                    // The reminder date is counted from the current local time. With cycleDays 30,
                    // it is 30 days from now.
                    shoppingcartItem.ticketItemNextConsumptionReminder.nextconsumptiontime = DateTime.Now.AddDays(productReminderTool.cycleDays);
                    var customerPet = this.customer?.AttachedInfoResult?.customerPets;
                    if (customerPet != null && customerPet.Any())
                    {
                        // Pet name, uid and remindType 1 are filled in only when the customer has
                        // exactly one pet. Otherwise the reminder keeps just its date.
                        if (customerPet.Count == 1)
                        {
                            shoppingcartItem.ticketItemNextConsumptionReminder.petName = customerPet.First().petName;
                            shoppingcartItem.ticketItemNextConsumptionReminder.petUid = customerPet.First().uid; ;
                            shoppingcartItem.ticketItemNextConsumptionReminder.remindType = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true on every path with an empty msg. Its only work is to load missing attached
        /// information for a member customer; a null customer or UId 0 skips it.
        /// </summary>
        public bool ValidateCustomerForPlaceOrder(out string msg)
        {
            msg = string.Empty;
            if (this.customer == null || this.customer.UId == 0) return true;

            if (this.customer.AttachedInfoResult == null)
            {
                // The refresh runs through WaitingWorkerThread.Lock with a localised title and
                // message, so the customer's pet and other attached data are loaded before
                // ordering.
                WaitingWorkerThread.Lock("更新会员".Localize(), "正在更新会员附件信息，请稍后...".Localize(), () =>
                {
                    RefreshCustomerAttachedInfoResult();
                    return true;
                });
            }

            return true;
        }

        /// <summary>
        /// The order of steps matters. The static Customer.Current and the field are updated first,
        /// then CustomerChanged handlers see the new customer, and then Checkout runs with the
        /// given mode.
        /// </summary>
        public void SetCustomer(Customer customer, ShoppingcartCheckoutMode checkoutMode)
        {
            Customer oldCustomer = this.customer;
            Customer.Current = this.customer = customer;

            this.OnCustomerChanged(oldCustomer, customer);

            this.Checkout(checkoutMode);
        }

        public event EventHandler<ShoppingcartChangedEventArgs> ShoppingcartChanged;
        public event EventHandler<ShoppingcartChangedEventArgs> OnceShoppingcartChanged;
        public event EventHandler<ShoppingcartItemAddedEventArgs> ShoppingcartItemAdded;
        public event EventHandler<ShoppingcartItemsAddedEventArgs> ShoppingcartItemsAdded;
        public event EventHandler<ShoppingcartItemRemovedEventArgs> ShoppingcartItemRemoved;
        public event EventHandler<ShoppingcartItemsRemovedEventArgs> ShoppingcartItemsRemoved;
        public event EventHandler<ShoppingcartItemsReplacedEventArgs> ShoppingcartItemsReplaced;
        public event EventHandler<ShoppingcartClearedEventArgs> ShoppingcartCleared;
        public event EventHandler<ShoppingcartCheckoutResponsedEventArgs> ShoppingcartCheckoutResponsed;
        public event EventHandler<ShoppingcartItemSelectedEventArgs> SelectedItemChanged;
        public event EventHandler<ShoppingcartCustomerChangedEventArgs> CustomerChanged;

        public event EventHandler<ShoppingcartPlaceOrderEventArgs> ShoppingcartPlaceOrder;
        public event EventHandler<ShoppingcartPaidEventArgs> ShoppingcartPaid;
        public event EventHandler<ShoppingcartPayCancelledEventArgs> ShoppingcartPayCancelled;

        #region

        /// <summary>
        /// Raises ShoppingcartCleared first, then ShoppingcartChanged with the same arguments, and
        /// last OnceShoppingcartChanged. This works because ShoppingcartClearedEventArgs is a
        /// ShoppingcartChangedEventArgs.
        /// </summary>
        private void OnCleared(Customer oldCustomer, V_Ticket oldShoppingcart, bool userClear)
        {
            var eventArgs = new ShoppingcartClearedEventArgs()
            {
                Customer = this.customer,
                Shoppingcart = this.shoppingcart,
                OldCustomer = oldCustomer,
                OldShoppingcart = oldShoppingcart,
                UserClear = userClear
            };

            ShoppingcartCleared?.Invoke(this, eventArgs);

            this.OnShoppingcartChanged(eventArgs);
            this.OnceShoppingcartChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Builds changed arguments from the current ticket and customer, and raises both
        /// ShoppingcartChanged and OnceShoppingcartChanged with no checkout-mode filter.
        /// </summary>
        public void OnShoppingcartChanged()
        {
            var eventArgs = new ShoppingcartChangedEventArgs();
            eventArgs.Shoppingcart = this.shoppingcart;
            eventArgs.Customer = this.customer;

            OnShoppingcartChanged(eventArgs);

            this.OnceShoppingcartChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// The central change notification. Local handlers run first, and then, when
        /// PublishGlobalShoppingcartChangedEvent is set, the same arguments are sent as a global
        /// ShoppingcartChangedEvent.
        /// </summary>
        private void OnShoppingcartChanged(ShoppingcartChangedEventArgs eventArgs)
        {
            if (this.ShoppingcartChanged != null)
            {
                this.ShoppingcartChanged(this, eventArgs);
            }

            if (PublishGlobalShoppingcartChangedEvent) new ShoppingcartChangedEvent().RaiseEvent(eventArgs);
        }
        private ShoppingcartItemRemovedEventArgs BuildItemRemovedEventArgs(V_TicketItem item, decimal removeQuantity, object state)
        {
            ShoppingcartItemRemovedEventArgs eventArgs = new ShoppingcartItemRemovedEventArgs(item, removeQuantity, state);
            eventArgs.Customer = this.customer;
            eventArgs.Shoppingcart = this.shoppingcart;

            return eventArgs;
        }

        private void OnItemRemoved(ShoppingcartItemRemovedEventArgs eventArgs)
        {
            this.ShoppingcartItemRemoved?.Invoke(this, eventArgs);
        }

        private ShoppingcartItemsRemovedEventArgs BuildItemsRemovedEventArgs(IEnumerable<ShoppingcartItemRemoved> items, object state)
        {
            return new ShoppingcartItemsRemovedEventArgs()
            {
                Customer = this.customer,
                ItemRemoveds = items,
                Shoppingcart = this.shoppingcart,
                State = state
            };
        }

        private void OnItemsRemoved(ShoppingcartItemsRemovedEventArgs eventArgs)
        {
            this.ShoppingcartItemsRemoved?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Raises one ShoppingcartItemRemoved for each item, then one batch
        /// ShoppingcartItemsRemoved, then the change notifications. Each removed quantity is the
        /// item's whole Quantity. A null or empty sequence raises none of these.
        /// </summary>
        private void OnItemAndItemsRemoved(IEnumerable<V_TicketItem> items, object state, ShoppingcartCheckoutMode checkoutMode)
        {
            if (items == null || !items.Any()) return;

            foreach (var item in items)
            {
                var eventArgs = this.BuildItemRemovedEventArgs(item, item.Quantity, state);
                this.OnItemRemoved(eventArgs);
            }

            var removeItem = items.Select(o => new ShoppingcartItemRemoved() { RemoveQuantity = o.Quantity, SourceItem = o }).ToList();
            var itemsEventArgs = this.BuildItemsRemovedEventArgs(removeItem, state);
            this.OnItemsRemoved(itemsEventArgs);

            // The batch arguments double as the change arguments, so ShoppingcartChanged listeners
            // can cast them to see what was removed.
            this.OnShoppingcartChanged(itemsEventArgs, checkoutMode);
        }

        private ShoppingcartItemAddedEventArgs BuildItemAddedEventArgs(V_TicketItem item, decimal changedQuantity, object state)
        {
            var eventArgs = new ShoppingcartItemAddedEventArgs()
            {
                Customer = this.customer,
                Shoppingcart = this.shoppingcart,
                State = state,
                ShoppingcartItemAdded = new ShoppingcartItemAdded()
                {
                    AddQuantity = changedQuantity,
                    ChangedItem = item
                }
            };

            return eventArgs;
        }

        private void OnItemAdded(ShoppingcartItemAddedEventArgs args)
        {
            this.ShoppingcartItemAdded?.Invoke(this, args);
        }

        private ShoppingcartItemsAddedEventArgs BuildItemsAddedEventArgs(IEnumerable<ShoppingcartItemAdded> items, object state)
        {
            var eventArgs = new ShoppingcartItemsAddedEventArgs()
            {
                ChangedItems = items,
                Customer = this.customer,
                Shoppingcart = this.shoppingcart,
                State = state
            };

            return eventArgs;
        }

        private void OnItemsAdded(ShoppingcartItemsAddedEventArgs itemsArgs)
        {
            this.ShoppingcartItemsAdded?.Invoke(this, itemsArgs);
        }

        /// <summary>
        /// Like the removal helper, this raises per-item events, then one batch event, then change
        /// notifications. It has no emptiness check, so an empty sequence still raises the batch
        /// and change events with an empty list.
        /// </summary>
        private void OnItemAndItemsAdded(IEnumerable<V_TicketItem> items, object state, ShoppingcartCheckoutMode checkoutMode)
        {
            foreach (var item in items)
            {
                var eventArgs = this.BuildItemAddedEventArgs(item, item.Quantity, state);
                // Invokes the event directly rather than through OnItemAdded; the effect is the
                // same.
                this.ShoppingcartItemAdded?.Invoke(this, eventArgs);
            }

            var addItem = items.Select(o => new ShoppingcartItemAdded() { AddQuantity = o.Quantity, ChangedItem = o }).ToList();
            var itemsEventArgs = this.BuildItemsAddedEventArgs(addItem, state);
            this.OnItemsAdded(itemsEventArgs);

            this.OnShoppingcartChanged(itemsEventArgs, checkoutMode);
        }

        private ShoppingcartItemsReplacedEventArgs BuildItemsReplacedEventArgs(IEnumerable<V_TicketItem> oldItems, IEnumerable<V_TicketItem> newItems, object state)
        {
            return new ShoppingcartItemsReplacedEventArgs()
            {
                Customer = this.customer,
                newItems = newItems,
                oldItems = oldItems,
                Shoppingcart = this.Shoppingcart,
                State = state
            };
        }

        private void OnItemsReplaced(ShoppingcartItemsReplacedEventArgs eventArgs)
        {
            this.ShoppingcartItemsReplaced?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// ShoppingcartChanged, and the global event, always fire. OnceShoppingcartChanged
        /// listeners are skipped when the mode is DisableCheckout.
        /// </summary>
        private void OnShoppingcartChanged(ShoppingcartChangedEventArgs args, ShoppingcartCheckoutMode checkoutMode)
        {
            this.OnShoppingcartChanged(args);

            if (checkoutMode != ShoppingcartCheckoutMode.DisableCheckout)
            {
                this.OnceShoppingcartChanged?.Invoke(this, args);
            }
        }

        private void OnCustomerChanged(Customer oldCustomer, Customer newCustomer)
        {
            this.CustomerChanged?.Invoke(this, new ShoppingcartCustomerChangedEventArgs()
            {
                NewCustomer = newCustomer,
                OldCustomer = oldCustomer
            });
        }

        private void OnPaid(ShoppingcartPaidEventArgs eventArgs)
        {
            this.ShoppingcartPaid?.Invoke(this, eventArgs);
        }

        private void OnPayCancelled(ShoppingcartPayCancelledEventArgs args)
        {
            this.ShoppingcartPayCancelled?.Invoke(this, args);
        }

        private void OnPlaceOrder(ShoppingcartPlaceOrderEventArgs args)
        {
            this.ShoppingcartPlaceOrder?.Invoke(this, args);
        }

        /// <summary>
        /// Called after a checkout response. It raises ShoppingcartCheckoutResponsed and then
        /// ShoppingcartChanged, but not OnceShoppingcartChanged.
        /// </summary>
        internal void OnCheckoutResponsed(ShoppingcartCheckoutResponsedEventArgs args)
        {
            this.ShoppingcartCheckoutResponsed?.Invoke(this, args);
            this.OnShoppingcartChanged(args);
        }

        private bool IsFixedPriceProduct(long productUid)
        {
            return ProductSettingManager.GetIsDisable(productUid);
        }

        #endregion

        #region 导购员

        /// <summary>
        /// These defaults ask for no guider and choose none. Subclasses returned by
        /// GetShoppingcartInstance can override them.
        /// </summary>
        protected virtual bool IsRequestGuider()
        {
            return false;
        }

        protected virtual V_TicketItem ChoseGuider(AddProductModel addProductModel, bool batchAdd)
        {
            return null;
        }

        public IEnumerable<SaleGuider> GetTicketGuiders()
        {
            return shoppingcart.saleGuiderList;
        }

        /// <summary>
        /// Stores a new list copied from the guiders, or null to clear them, and then raises both
        /// the ShoppingcartChanged and OnceShoppingcartChanged notifications.
        /// </summary>
        public void SetTicketGuiders(IEnumerable<SaleGuider> guiders)
        {
            shoppingcart.saleGuiderList = guiders != null ? guiders.ToList() : null;
            this.OnShoppingcartChanged();
        }

        /// <summary>
        /// When IsReuseGuider is set, the item gets the guiders of the most recent earlier item
        /// that has any, or null if no item has them.
        /// </summary>
        protected virtual void ReuseGuider(V_TicketItem shoppingcartItem)
        {
            if (shoppingcart.IsReuseGuider)
            {
                shoppingcartItem.GuiderList = GetHistoryGuider();
            }
        }

        /// <summary>
        /// Scans from the last item back to the first and returns the first non-empty guider list
        /// it finds. That same list object is returned, so an item given it by ReuseGuider shares
        /// it with the earlier item.
        /// </summary>
        protected virtual List<SaleGuider> GetHistoryGuider()
        {
            var shoppingcartItems = shoppingcart.Items;
            for (int index = shoppingcartItems.Count - 1; index >= 0; index--)
            {
                var itemGuiders = shoppingcartItems[index].GuiderList;
                if (itemGuiders != null && itemGuiders.Any())
                {
                    return itemGuiders;
                }
            }

            return null;
        }


        #endregion

        /// <summary>
        /// This class supplies no hang-order handler and returns null here.
        /// </summary>
        public IHangOrderHandler GetHangOrderHandler()
        {
            return null ;
        }
    }
}
