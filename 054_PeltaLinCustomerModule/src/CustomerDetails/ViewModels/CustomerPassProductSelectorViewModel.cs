/*
 * Builds the list of a customer's usable pass products, one row per card or one merged row per
 * pass product, and keeps each row's selection mark in step with the shopping cart. Init loads the
 * customer's cards through CustomerPassProductManager, drops cards that are used up or expired,
 * and picks the layout from a client system setting. It also subscribes to the cart's change
 * event, whose handler marks a row selected when a cart item or its package carries that row's
 * card uid. A row's OnSelect checks the current customer and the card's validation entry, then
 * adds either a combo group or a product to the cart together with the card uid.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PosTouch;
using System.Windows.Threading;
using System.Windows;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.CustomerModule.CustomerDetails.ViewModels
{
    public class CustomerPassProductSelectorViewModel : Bindable
    {
        private int _customerPassProductCount;
        private ObservableCollection<CustomerPassProductViewModel> _customerPassProductViewModels;
        private bool isSelected;

        public CustomerPassProductSelectorViewModel()
        {
            _customerPassProductViewModels = new ObservableCollection<CustomerPassProductViewModel>();
            CustomerPassProductViewModels = new ReadOnlyObservableCollection<CustomerPassProductViewModel>(_customerPassProductViewModels);
        }

        internal void Init(List<CustomerPassProduct> customerPassProducts, long customerUid, IShoppingcart shoppingcart)
        {
            _customerPassProductViewModels.Clear();
            if (shoppingcart != null)
            {
                // Removing the handler before adding it keeps repeated Init calls with the same
                // cart from subscribing it twice.
                shoppingcart.ShoppingcartChanged -= Shoppingcart_ShoppingcartChanged;
                shoppingcart.ShoppingcartChanged += Shoppingcart_ShoppingcartChanged;
            }

            var cman = CustomerPassProductManager.GetAllPassProductOfCustomer(customerUid, true);
            // A card stays only if it has at least one use left and either has no expiry date or
            // expires later than now. A card with AvailableTimes 0 is dropped, and so is a card
            // that has already expired, even if it still has uses.
            cman = cman?.Where(o => o.AvailableTimes > 0 && ((o.ExpireDate.HasValue && o.ExpireDate > DateTime.Now) || o.ExpireDate == null)).ToList();

            if (cman == null || cman.Count == 0)
            {
                // The count is reset here because this early return skips the assignment at the
                // end of the method.
                CustomerPassProductCount = 0;
                return;
            }

            // Merge mode is on when this client setting matches "1"; otherwise each card becomes
            // its own row.
            var isMerge = InstanceFactory.Current.GetInstance<ISystemSettingRepository>().EqualsValue(SystemSettingKey.CILENTSETTING_POSMERGEPASSPRODUCT, "1", "0");
            if (isMerge)
            {
                // Grouping by PassProductUid folds several cards of the same pass product into one
                // merged row.
                var groupList = cman?.GroupBy(o => o.PassProductUid).ToList();
                if (groupList != null && groupList.Count > 0)
                {
                    foreach (var item in groupList)
                    {
                        // Earliest expiry comes first and supplies the merged entry's uid. Cards
                        // with no ExpireDate come after every dated card.
                        var passProductList = item.OrderBy(o => o.ExpireDate == null).ThenBy(o => o.ExpireDate)?.ToList();
                        // Each card in the group still gets its own row view model, so the merged
                        // row can read the card values in expiry order.
                        List<CustomerPassProductViewModel> viewModels = new List<CustomerPassProductViewModel>();
                        foreach (var pass in passProductList)
                        {
                            viewModels.Add(new CustomerPassProductViewModel(pass, shoppingcart));
                        }
                        // The merged row takes all its fields from the first card in the sorted
                        // group. For example, a card with 3 uses that expires sooner and a card
                        // with 5 uses that expires later give one row that carries the first
                        // card's uid and shows 8 uses when the product is time-limited.
                        var mergeVM = new MergeCustomerPassProductViewModel(viewModels, shoppingcart);
                        _customerPassProductViewModels.Add(mergeVM);
                    }
                }
            }
            else
            {
                foreach (var item in cman)
                {
                    _customerPassProductViewModels.Add(new CustomerPassProductViewModel(item, shoppingcart));
                }
            }

            // In merge mode this counts merged rows, not individual cards.
            CustomerPassProductCount = _customerPassProductViewModels.Count();
        }

        private void Shoppingcart_ShoppingcartChanged(object sender, ShoppingcartChangedEventArgs e)
        {
            // The rows are bound to the UI, so the update goes through PeltalinApplication.Invoke
            // at Send, the highest dispatcher priority.
            PeltalinApplication.Invoke(() =>
            {
                var ticket = e.Shoppingcart;
                foreach (var item in _customerPassProductViewModels)
                {
                    // A null cart clears every row's mark.
                    if (ticket == null)
                    {
                        item.IsSelected = false;
                    }
                    else
                    {
                        // A row is marked when any item's own applied card uid, or its package's,
                        // equals the row's uid. A merged row holds only its first card's uid, so
                        // only that uid is compared.
                        item.IsSelected = ticket.Items.Any(o => o.AppliedCustomerPassProductUid == item.CustomerPassProductUid
                        || o.Package?.AppliedCustomerPassProductUid == item.CustomerPassProductUid);
                    }
                }
            }, DispatcherPriority.Send);

        }

        /// <summary>
        /// Raises RequestCustomerDetailEvent in pass-product mode and returns the IsSuccess value
        /// left on the args after RaiseEvent. A null customer returns false without raising the
        /// event. msg is set to empty on every path.
        /// </summary>
        public bool ShowPassProductPage(Customer customer, out string msg)
        {
            msg = "";
            if (customer == null)
            {
                return false;
            }

            var passProductEvent = new RequestCustomerDetailEvent();
            var args = new RequestCustomerDetailArgs
            {
                Customer = customer,
                SelectorStyle = CustomerDetailOperationType.Payproduct
            };
            passProductEvent.RaiseEvent(args);
            return args.IsSuccess;
        }

        public ReadOnlyObservableCollection<CustomerPassProductViewModel> CustomerPassProductViewModels { get; private set; }

        public int CustomerPassProductCount
        {
            get => _customerPassProductCount;
            // This setter raises notification on every assignment, with no check for an equal
            // value.
            set
            {
                _customerPassProductCount = value;
                RaiseNotifyPropertyChanged();
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaiseNotifyPropertyChanged();
            }
        }
    }

    /// <summary>
    /// One card row: it copies the card uid, remaining uses and pass product details when built,
    /// and adds itself to the cart through OnSelect.
    /// </summary>
    public class CustomerPassProductViewModel : Bindable
    {
        private CustomerPassProduct customerPassProduct;
        private IShoppingcart shoppingcart;
        private long availableTimes;
        private string description;
        private bool timeLimitable;
        private bool isSelected;

        /// <summary>
        /// Used only by the merged subclass, which fills the properties itself from its first card.
        /// </summary>
        protected CustomerPassProductViewModel(IShoppingcart shoppingcart)
        {
            this.shoppingcart = shoppingcart;
        }

        public CustomerPassProductViewModel(CustomerPassProduct customerPassProduct, IShoppingcart shoppingcart)
        {
            this.customerPassProduct = customerPassProduct;
            this.shoppingcart = shoppingcart;
            CustomerPassProductUid = customerPassProduct.Uid;
            AvailableTimes = customerPassProduct.AvailableTimes;
            // Defaults to true, so a card with no BelongPassProduct counts as time-limited.
            this.TimeLimitable = true;

            var passProduct = customerPassProduct.BelongPassProduct;
            if (passProduct != null)
            {
                this.Description = passProduct.Description;
                // A null or 1 flag means time-limited, and any other value, such as 0, means not.
                this.TimeLimitable = passProduct.TimeLimitable == null || passProduct.TimeLimitable == 1 ? true : false;
                this.PromotionComboPromotionRuleUid = passProduct.PromotionRuleUid;
                this.ProductUid = passProduct.Productuid;
                // A missing PassProductType becomes 0. OnSelect sends only type 1 down the combo
                // path, so 0 is handled as a product card.
                this.Type = passProduct.PassProductType ?? 0;
            }
        }

        public long AvailableTimes
        {
            get => availableTimes;
            set => RaiseNotifyPropertyChanged(ref availableTimes, value);
        }

        /// <summary>
        /// Description and TimeLimitable raise no change notification, so setting them after the
        /// row is bound does not update the view.
        /// </summary>
        public string Description
        {
            get => description;

            set => description = value;
        }

        public bool TimeLimitable
        {
            get => timeLimitable;

            set => timeLimitable = value;
        }

        public bool IsSelected
        {
            get => isSelected;

            set => RaiseNotifyPropertyChanged(ref isSelected, value);
        }

        public int Type { get; set; }

        public long? ProductUid { get; set; }
        public long? PromotionComboPromotionRuleUid { get; set; }
        public long CustomerPassProductUid { get; set; }

        /// <summary>
        /// Checks run in this order: a current customer with a non-zero UId, then this card's
        /// validation entry, then the combo or product add. IsSelected is set to true only after
        /// the add succeeds, and msg is empty on success.
        /// </summary>
        public virtual bool OnSelect(out string msg)
        {
            if (Customer.Current == null || Customer.Current.UId == 0)
            {
                msg = LocalizeExtensions.Localize("请选中会员后再操作！", "PeltaLin.CustomerModule");
                return false;
            }

            var customer = Customer.Current;
            var validate = customer.ValidateCustomerPassProducts?.FirstOrDefault(o => o.customerPassproductUid == CustomerPassProductUid);
            // If no validation entry matches this card uid, selection goes on. Only canUse 0
            // blocks it, and the message is the entry's own reason when one is given, otherwise a
            // generic localized message.
            if (validate != null && validate.canUse == 0)
            {
                if (string.IsNullOrEmpty(validate.canNotUseReason))
                {
                    msg = LocalizeExtensions.Localize("次卡不可用，请消费其他次卡！", "PeltaLin.CustomerModule");
                    return false;
                }
                else
                {
                    msg = validate.canNotUseReason;
                    return false;
                }

            }

            if (Type == 1)
            {
                //套餐
                var repo = InstanceFactory.Current.GetInstance<IPromotionComboRepository>();
                // A null rule uid is looked up as 0. A missing rule, or a missing combo group
                // after it, returns a localized error.
                var rule = repo.GetPromotionCombo(PromotionComboPromotionRuleUid.GetValueOrDefault());
                if (rule == null)
                {
                    msg = LocalizeExtensions.Localize("未能获取到套餐促销信息！", "PeltaLin.CustomerModule");
                    return false;
                }
                var comboGroup = repo.GetPromotionComboGroup(rule.PromotionComboGroupUId);
                if (comboGroup == null)
                {
                    msg = LocalizeExtensions.Localize("未能获取到套餐信息！", "PeltaLin.CustomerModule");
                    return false;
                }

                var model = new AddPromotionComboGroupModel
                {
                    CustomerPassProductUid = CustomerPassProductUid,
                    PromotionComboGroup = comboGroup,
                };

                // On failure, msg keeps whatever text the cart returned.
                if (shoppingcart.AddPromotionComboGroup(model, ShoppingcartCheckoutMode.NORMAL, out msg) is false)
                {
                    return false;
                }
            }
            else
            {
                // A null ProductUid is looked up as 0. The card uid goes into AddProductModel
                // together with the product.
                var product = InstanceFactory.Current.GetInstance<IProductRepository>().GetProductByUId(ProductUid.GetValueOrDefault());
                if (product == null)
                {
                    msg = LocalizeExtensions.Localize("未能获取到商品信息！", "PeltaLin.CustomerModule");
                    return false;
                }
                if (product != null)
                {
                    if (shoppingcart.AddProductWithDefaultQuantity(
                        new AddProductModel(product, CustomerPassProductUid), ShoppingcartCheckoutMode.NORMAL) is false)
                    {
                        // A failed product add returns an empty message, while the combo path
                        // passes on the cart's text.
                        msg = string.Empty;
                        return false;
                    }
                }
            }

            msg = string.Empty;
            // The mark is set here directly, and the cart-changed handler also sets it again when
            // the cart raises its event.
            IsSelected = true;
            return true;
        }

        internal bool OnUnselect(out string msg)
        {
            msg = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// A single row that stands for a group of cards of the same pass product, already sorted by
    /// expiry.
    /// </summary>
    public class MergeCustomerPassProductViewModel : CustomerPassProductViewModel
    {
        private IEnumerable<CustomerPassProductViewModel> customerPassProductViewModels;

        public MergeCustomerPassProductViewModel(IEnumerable<CustomerPassProductViewModel> customerPassProductViewModels, IShoppingcart shoppingcart) : base(shoppingcart)
        {
            this.customerPassProductViewModels = customerPassProductViewModels;
            // An empty sequence leaves every property at its default value, including
            // AvailableTimes 0 and uid 0.
            if (customerPassProductViewModels.Any())
            {
                var first = customerPassProductViewModels.First();
                this.TimeLimitable = first.TimeLimitable;
                this.Description = first.Description;
                this.ProductUid = first.ProductUid;
                this.PromotionComboPromotionRuleUid = first.PromotionComboPromotionRuleUid;
                this.Type = first.Type;
                this.CustomerPassProductUid = first.CustomerPassProductUid;
                // Uses are summed only for time-limited products; for example 3 + 5 gives 8.
                // Otherwise AvailableTimes stays 0, because the protected base constructor does
                // not set it.
                if (TimeLimitable)
                {
                    this.AvailableTimes = customerPassProductViewModels.Sum(o => o.AvailableTimes);
                }
            }
        }
    }
}
