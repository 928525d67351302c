/*
 * Backs a dialog that edits one shopping-cart line: its unit price, its discount rate, the
 * per-unit reduction, the line subtotal and the quantity. Call the constructor first, then
 * InitShoppingcartItem, which copies the line's values and seeds SubtotalCalculator with the
 * product's attribute (sub-item) data. After that, each Set* method checks one input and
 * recomputes the linked fields held in this instance, raising change notifications itself. It also
 * records PriceChangedMode. Confirming writes the price result back to the V_TicketItem first,
 * asking for cashier authorization where needed, and then adjusts the quantity through the
 * IShoppingcart.
 */
using System;
using System.Linq;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Models;
using PeltaLin.ShoppingcartModule.ProductAttributeEditor.ViewModels;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ShoppingcartModule.Editors.DiscountAndPriceEditor.ViewModels
{
    /// <summary>
    /// 购物车商品价格和数量修改界面
    /// </summary>
    public class ShoppingcartItemPriceAndQuantityEditorViewModel : Bindable
    {
        /// <summary>
        /// OnConfirmPrice accepts a zero price only when the product's isGift flag equals this
        /// value.
        /// </summary>
        private const int GIFT_FLAG_VALUE = 1;
        /// <summary>
        /// Window handle handed to each IMessageController before it shows an alert; it stays
        /// IntPtr.Zero until SetOwner is called.
        /// </summary>
        private IntPtr owner;
        private IShoppingcart shoppingcartInstance;
        private V_TicketItem shoppingcartItem;
        private const decimal DEFAULT_DISCOUNT_RATE = 100;
        private const decimal DEFAULT_DISCOUNT_AMOUNT = 0;

        /// 折扣金额边界
        private const decimal DISCOUNT_MAX_RANGE_BASE = 1000;
        /// <summary>
        /// Multiplier that caps increases. With 10, SetDiscountRate allows up to 1000 percent,
        /// SetDiscountedPrice up to ten times the system price, and SetSubtotalForDiscount up to
        /// ten times the undiscounted line total.
        /// </summary>
        private decimal discountMaxRange = 10;
        /// 折扣金额边界
        public decimal DiscountMaxRange
        {
            get { return discountMaxRange; }
            set
            {
                discountMaxRange = value;
            }
        }

        /// 售价的边界
        private const decimal DEFAULT_MAX_PRICE_RANGE = 9999;
        /// <summary>
        /// Fallback cap used when the multiplied cap comes out as zero or less, for example on a
        /// line whose system price is 0. SetSubtotalForDiscount multiplies it by Quantity.
        /// </summary>
        private decimal maxPriceRange = DEFAULT_MAX_PRICE_RANGE;
        /// 售价的边界
        public decimal MaxPriceRange
        {
            get { return maxPriceRange; }
            set
            {
                maxPriceRange = value;
            }
        }

        /// <summary>
        /// Read on every price increase; when the NotAllowUpAmountAuth setting equals "1", any
        /// price above the original is refused.
        /// </summary>
        private IUserConfigRepository configRepository;

        /// <summary>
        /// Rebuilt on each InitSubItem call and used only to seed SubtotalCalculator.
        /// </summary>
        private ProductAttributeViewModel productAttributeViewModel;

        /// <summary>
        /// Rates are percentages in which 100 means the system price unchanged.
        /// </summary>
        private const decimal PERCENTAGE_BASE = 100;
        /// <summary>
        /// At confirm, a price or subtotal that differs from the line's stored value by less than
        /// this counts as unchanged and is not written back.
        /// </summary>
        private const decimal MIN_PRICE_CHANGE_THRESHOLD = 0.01m;
        /// <summary>
        /// A quantity difference smaller than this is ignored when confirming, so tiny rounding
        /// leftovers do not change the cart.
        /// </summary>
        private const decimal MIN_QUANTITY_CHANGE_THRESHOLD = 0.001m;

        /// <summary>
        /// The calculator is required because every setter asks it for sub-item amounts.
        /// InitShoppingcartItem must run before any setter, since that call is what gives the
        /// calculator its data.
        /// </summary>
        public ShoppingcartItemPriceAndQuantityEditorViewModel(SubtotalCalculator subtotalCalculator)
        {
            if (subtotalCalculator == null)
            {
                throw new ArgumentNullException("subtotalCalculator");
            }

            configRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();

            // The command goes through HandleConfirmCommand so that a failed confirm can alert the
            // user.
            ConfirmCommand = new ActionCommand(HandleConfirmCommand);

            SubtotalCalculator = subtotalCalculator;
        }

        /// <summary>
        /// Call this before confirming, so that alerts and prompts get this owner handle.
        /// </summary>
        public void SetOwner(IntPtr owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Throws if the cart, the line or the line's product is null. It derives the rate and the
        /// amount from the two prices; for example, sellPrice 20 and PromotionalPrice 15 give rate
        /// 75 and amount 5. It then resets the mode and the change flag, so an earlier edit session
        /// does not carry over.
        /// </summary>
        public void InitShoppingcartItem(IShoppingcart shoppingcartInstance, V_TicketItem shoppingcartItem)
        {
            if (shoppingcartInstance == null)
            {
                throw new ArgumentNullException("shoppingcartInstance");
            }
            if (shoppingcartItem == null)
            {
                throw new ArgumentNullException("shoppingcartItem");
            }

            var productItem = shoppingcartItem.BelongProduct;
            if (productItem == null)
            {
                throw new ArgumentException("商品信息不能为空".Localize("PeltaLin.ShoppingcartModule"), "shoppingcartItem");
            }

            this.shoppingcartInstance = shoppingcartInstance;
            this.shoppingcartItem = shoppingcartItem;

            // The reference price comes from the product's sellPrice, not from the line's Price
            // field.
            SystemPrice = productItem.sellPrice;   // 商品原价
            DiscountedPrice = shoppingcartItem.PromotionalPrice;  // 商品改后价
            Quantity = shoppingcartItem.Quantity;  // 商品数量

            // 赠品初始化的时候会导致SystemPrice为0，需要处理除0问题
            if (SystemPrice == 0)
            {
                DiscountRate = 100;
                DiscountAmount = 0;
            }
            else
            {
                DiscountRate = (DiscountedPrice / SystemPrice) * 100;  // 调整系数
                DiscountAmount = SystemPrice - DiscountedPrice;  // 减免金额

            }

            // A stored ManualAmount wins over the computed subtotal. OnConfirmPrice sets
            // ManualAmount only after a subtotal edit and clears it after a price or rate edit.
            Subtotal = shoppingcartItem.ManualAmount.HasValue ? shoppingcartItem.ManualAmount.GetValueOrDefault() : shoppingcartItem.Subtotal;  // 到手价

            // 价格变更模式：
            // Rate：改折扣率；Price：改价；Subtotal：改小计；None：未改价
            PriceChangedMode = PriceChangedMode.None;

            // 判断商品的数量是否已更改
            QuantityChanged = false;

            // Runs last because InitSubItem reads Quantity, which must already hold the line's
            // quantity.
            InitSubItem(shoppingcartInstance, shoppingcartItem);
        }

        /// <summary>
        /// Requires the line's BelongProduct to be non-null, which InitShoppingcartItem checks
        /// first. It rebuilds the attribute view model from the product, the line's tags and the
        /// loaded attribute data, then re-seeds the calculator.
        /// </summary>
        public void InitSubItem(IShoppingcart shoppingcartInstance, V_TicketItem shoppingcartItem)
        {
            var product = shoppingcartItem.BelongProduct;

            var data = LoadProductAttributeData(product.uId);

            var tags = shoppingcartItem.Tags;
            productAttributeViewModel = new ProductAttributeViewModel(product, tags, data, null);

            // Init must come before the two calculator queries below, because they read the state
            // it sets.
            SubtotalCalculator.Init(productAttributeViewModel);

            HasDisableDiscountSubItem = SubtotalCalculator.DisableDiscountSubItem();//是否有口味商品禁止促销
            // Computed for the current Quantity; within this class, this value is set only here.
            DisableDiscountSubItemSubtotal = SubtotalCalculator.CalculateSubItemDisableDiscountOriginalSubtotal(Quantity);//口味商品禁止促销的小计
        }

        /// <summary>
        /// Runs the full confirm. On failure it alerts only when a message was given; the
        /// authorization paths fail with an empty message, so a refused dialog shows no second
        /// alert.
        /// </summary>
        private void HandleConfirmCommand()
        {
            string msg;
            if (!OnConfirm(out msg))
            {
                if (string.IsNullOrEmpty(msg) == false)
                {
                    var instance = InstanceFactory.Current.GetInstance<IMessageController>();
                    instance.SetOwner(owner);
                    instance.Alert(msg);
                }
            }
        }

        /// <summary>
        /// Runs three chained lookups: the mappings for one product, then the attributes those
        /// mappings name, then the packages those attributes belong to. The result is packed for
        /// ProductAttributeViewModel.
        /// </summary>
        private ProductAttributeData LoadProductAttributeData(long productUid)
        {
            var repository = InstanceFactory.Current.GetInstance<IProductAttributeRepository>();

            var mappings = repository.GetProductAttributeMappings(new long[] { productUid });

            var attributeUids = mappings.Select(o => o.productAttributeUid).ToArray();
            var attributes = repository.GetProductAttributes(attributeUids).ToList();

            var packageUids = attributes.Select(o => o.packageUid).ToArray();
            var packages = repository.GetProductAttributePackages(packageUids).ToList();

            return new ProductAttributeData(mappings, attributes, packages);
        }

        /// <summary>
        /// 小计计算器
        /// </summary>
        public SubtotalCalculator SubtotalCalculator { get; private set; }

        /// <summary>
        /// 价格变更模式：
        /// 改折扣率；改价格；改小计；未改价
        /// </summary>
        public PriceChangedMode PriceChangedMode { get; private set; }

        /// <summary>
        /// 商品数量已更改
        /// </summary>
        public bool QuantityChanged { get; private set; }

        /// <summary>
        /// 确定按钮命令
        /// </summary>
        public ICommand ConfirmCommand { get; private set; }

        /// <summary>
        /// 系统售价
        /// </summary>
        private decimal systemPrice;
        /// <summary>
        /// The Set* methods below write the backing fields directly and raise notifications
        /// themselves, so they can update several linked values in one step.
        /// </summary>
        public decimal SystemPrice
        {
            get { return systemPrice; }
            set
            {
                systemPrice = value;
                RaiseNotifyPropertyChanged("SystemPrice");
            }
        }

        /// <summary>
        /// 折扣金额
        /// </summary>
        private decimal discountAmount;
        /// <summary>
        /// Per-unit reduction from the system price; a positive value means cheaper.
        /// </summary>
        public decimal DiscountAmount
        {
            get { return discountAmount; }
            set
            {
                discountAmount = value;
                RaiseNotifyPropertyChanged("DiscountAmount");
            }
        }

        /// <summary>
        /// 人为设定的售价（改后售价）
        /// </summary>
        private decimal discountedPrice;
        /// <summary>
        /// Per-unit price after the edit. A value of 0 takes the gift path at confirm.
        /// </summary>
        public decimal DiscountedPrice
        {
            get { return discountedPrice; }
            set
            {
                discountedPrice = value;
                RaiseNotifyPropertyChanged("DiscountedPrice");
            }
        }

        /// <summary>
        /// 折扣率
        /// </summary>
        private decimal discountRate = 100;
        /// <summary>
        /// Starts at 100, meaning no change; 80 means 80 percent of the system price.
        /// </summary>
        public decimal DiscountRate
        {
            get { return discountRate; }
            set
            {
                discountRate = value;
                RaiseNotifyPropertyChanged("DiscountRate");
            }
        }

        /// <summary>
        /// 小计
        /// </summary>
        private decimal subtotal;
        /// <summary>
        /// Line total, including the attribute sub-items.
        /// </summary>
        public decimal Subtotal
        {
            get { return subtotal; }
            set
            {
                subtotal = value;
                RaiseNotifyPropertyChanged("Subtotal");
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        private decimal quantity;
        /// <summary>
        /// Setting this property does not set QuantityChanged; only SetQuantity and
        /// SetSubtotalForQuantity do.
        /// </summary>
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                RaiseNotifyPropertyChanged("Quantity");
            }
        }

        /// <summary>
        /// 禁止促销口味小计
        /// </summary>
        private decimal disableDiscountSubItemSubtotal = 0;
        /// <summary>
        /// Original-price share of sub-items that may not be discounted; rate and subtotal edits
        /// leave this share at full price.
        /// </summary>
        public decimal DisableDiscountSubItemSubtotal
        {
            get { return disableDiscountSubItemSubtotal; }
            set
            {
                disableDiscountSubItemSubtotal = value;
                RaiseNotifyPropertyChanged("DisableDiscountSubItemSubtotal");
            }
        }

        /// <summary>
        /// 有无禁止促销口味
        /// </summary>
        public bool HasDisableDiscountSubItem { get; set; }

        /// <summary>
        /// 设置减免价格
        /// </summary>
        /// <param name="newDiscountAmount"></param>
        public bool SetDiscountAmount(decimal newDiscountAmount, out string msg)
        {
            // The amount is a per-unit reduction from the system price, applied to the
            // undiscounted line total.
            return SetSubtotalForDiscount(systemPrice * Quantity + SubtotalCalculator.CalculateSubItemOriginalSubtotal(Quantity) - newDiscountAmount * Quantity, out msg);
        }

        /// <summary>
        /// 设置折扣率
        /// </summary>
        /// <param name="newDiscountRate">新折扣率</param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool SetDiscountRate(decimal newDiscountRate, out string msg)
        {
            // The rate is a percentage of the system price, so it has nothing to work on when that
            // price is 0.
            if (systemPrice == 0)
            {
                msg = "系统售价为0，不支持折扣率计算！".Localize();
                return false;
            }

            if (newDiscountRate < 0)
            {
                msg = "折扣率不正确，请重新输入！".Localize();
                return false;
            }

            // The range and back-office checks run only when the rate goes up; lowering the rate
            // skips them, so the "no higher price" rule is checked here on an increase.
            if ((newDiscountRate - discountRate) > 0)
            {
                // With the default DiscountMaxRange of 10, this cap is 1000.
                var maxDiscountRate = DiscountMaxRange * PERCENTAGE_BASE;

                if (newDiscountRate > maxDiscountRate)
                {
                    msg = "折扣幅度过大，请重新输入！".Localize();
                    return false;
                }

                // Because this runs only on an increase, lowering a rate from 120 to 110 passes
                // even when price increases are blocked.
                if (configRepository.EqualsValue(UserConfigKeys.NotAllowUpAmountAuth, "1") && newDiscountRate > 100)
                {
                    msg = "对不起，后台已限制不允许改高价！".Localize();
                    return false;
                }
            }

            // 计算商品改后价
            discountedPrice = SystemPrice * newDiscountRate / 100;
            RaiseNotifyPropertyChanged("DiscountedPrice");

            // Undiscounted line total: system price times quantity plus the sub-items at original
            // prices.
            var subtotalForApply = systemPrice * Quantity + SubtotalCalculator.CalculateSubItemOriginalSubtotal(Quantity); //需折扣部分的小计

            var originalDisableDiscountSubItemSubtotal = SubtotalCalculator.CalculateSubItemDisableDiscountOriginalSubtotal(Quantity);//不需折扣部分的小计

            var diffSubtotal = subtotalForApply - originalDisableDiscountSubItemSubtotal;

            // Example: system price 20, quantity 2, sub-items 6 of which 2 are disabled. That
            // gives apply 46 and discountable 44, so rate 50 yields 22 + 2 = 24.
            subtotal = diffSubtotal * newDiscountRate / 100 + originalDisableDiscountSubItemSubtotal;

            RaiseNotifyPropertyChanged("Subtotal");

            //计算减免
            if (Quantity == 0)
            {
                discountAmount = 0;
            }
            else
            {
                // Spreads the whole line reduction, sub-item share included, over the quantity:
                // (46 - 24) / 2 = 11 per unit.
                discountAmount = (subtotalForApply - subtotal) / Quantity;
            }

            RaiseNotifyPropertyChanged("DiscountAmount");

            // The rate is stored only at the end, so that the increase check above compared
            // against the previous rate.
            discountRate = newDiscountRate;

            PriceChangedMode = PriceChangedMode.Rate;

            msg = string.Empty;

            return true;
        }

        /// <summary>
        /// 设置改后价
        /// </summary>
        /// <param name="newDiscountedPrice">新改后价</param>
        public bool SetDiscountedPrice(decimal newDiscountedPrice, out string msg)
        {
            // A negative price is refused; a zero price is allowed and is handled as a gift at
            // confirm.
            if (newDiscountedPrice < 0)
            {
                msg = "改后价不正确，请重新输入！".Localize();
                return false;
            }

            var oldDiscountedPrice = discountedPrice;
            // Only a price above the current edited price is range-checked, so lowering a price
            // always passes these checks.
            if ((newDiscountedPrice - oldDiscountedPrice) > 0)
            {
                // For example, system price 20 times 10 gives a cap of 200; a system price of 0
                // makes this 0, so MaxPriceRange applies instead.
                var maxDiscountedPrice = systemPrice * DiscountMaxRange;

                if (maxDiscountedPrice <= 0)
                {
                    maxDiscountedPrice = MaxPriceRange;
                }

                if (newDiscountedPrice > maxDiscountedPrice)
                {
                    msg = "改后价幅度过大，请重新输入！".Localize();
                    return false;
                }

                // This compares against the system price, not the current edited price.
                if (configRepository.EqualsValue(UserConfigKeys.NotAllowUpAmountAuth, "1") && newDiscountedPrice > SystemPrice)
                {
                    msg = "对不起，后台已限制不允许改高价！".Localize();
                    return false;
                }
            }

            // With no system price, there is no rate to derive, and the subtotal is just price
            // times quantity, without sub-items.
            if (SystemPrice == 0)
            {
                discountRate = 100;
                RaiseNotifyPropertyChanged("DiscountRate");

                discountAmount = 0;
                RaiseNotifyPropertyChanged("DiscountAmount");

                subtotal = newDiscountedPrice * Quantity;
                RaiseNotifyPropertyChanged("Subtotal");
            }
            else
            {
                // Unlike SetDiscountRate, the amount here is the plain per-unit price difference;
                // sub-items keep their original prices.
                discountAmount = SystemPrice - newDiscountedPrice;
                RaiseNotifyPropertyChanged("DiscountAmount");

                var subItemOriginalSubtotal = SubtotalCalculator.CalculateSubItemOriginalSubtotal(Quantity);
                subtotal = newDiscountedPrice * Quantity + subItemOriginalSubtotal;
                RaiseNotifyPropertyChanged("Subtotal");

                var subtotalForApply = systemPrice * Quantity + subItemOriginalSubtotal;
                var disableDiscountSubItemOringalSubtotal = SubtotalCalculator.CalculateSubItemDisableDiscountOriginalSubtotal(Quantity);//不需折扣部分的小计

                var diffSubtotal = subtotalForApply - disableDiscountSubItemOringalSubtotal; //用于打折部分的价格

                // 计算商品改后折扣率
                if (diffSubtotal == 0)
                {
                    discountRate = 100;
                }
                else
                {
                    // Example: system price 20, quantity 2, sub-items 6 with 2 disabled, new price
                    // 15. That gives subtotal 36, apply 46 and discountable 44, so the rate is (36
                    // - 2) / 44 * 100, about 77.27.
                    discountRate = (subtotal - disableDiscountSubItemOringalSubtotal) / diffSubtotal * 100;
                }

                RaiseNotifyPropertyChanged("DiscountRate");
            }

            // Stored after the checks so that the increase test used the previous price.
            discountedPrice = newDiscountedPrice;
            PriceChangedMode = PriceChangedMode.Price;

            msg = string.Empty;

            return true;
        }

        /// <summary>
        /// 设置数量
        /// </summary>
        /// <param name="newQuantity">新数量</param>
        public bool SetQuantity(decimal newQuantity, out string msg)
        {
            // Zero is accepted. The subtotal is recomputed for the new quantity according to how
            // the price was last edited.
            if (newQuantity < 0)
            {
                msg = "数量不正确，请重新输入！".Localize();
                return false;
            }

            switch (PriceChangedMode)
            {
                case PriceChangedMode.None:
                case PriceChangedMode.Price:
                    {
                        // In these modes the sub-items stay at full original price for the new
                        // quantity.
                        var price = SubtotalCalculator.CalculateSubItemOriginalSubtotal(newQuantity);
                        subtotal = newQuantity * discountedPrice + price;
                    }
                    break;
                case PriceChangedMode.Subtotal:
                case PriceChangedMode.Rate:
                    {
                        var originalSubItemSubtotal = SubtotalCalculator.CalculateSubItemOriginalSubtotal(newQuantity);
                        var originalDisableDiscountSubItemSubtotal = SubtotalCalculator.CalculateSubItemDisableDiscountOriginalSubtotal(newQuantity);//不需折扣部分的小计
                        var diffSubtotal = originalSubItemSubtotal - originalDisableDiscountSubItemSubtotal;
                        // In these modes the discountable sub-items follow the current rate, and
                        // the disabled ones stay at full price. Example: quantity 3, price 10,
                        // sub-items 9 with 3 disabled, rate 50 gives 30 + 3 + 3 = 36.
                        subtotal = newQuantity * discountedPrice + diffSubtotal * DiscountRate / PERCENTAGE_BASE + originalDisableDiscountSubItemSubtotal;
                    }
                    break;
            }

            // The subtotal notification is raised before quantity is updated; nothing in between
            // reads quantity.
            RaiseNotifyPropertyChanged("Subtotal");

            // 更新数量
            quantity = newQuantity;

            // 数量已更改
            QuantityChanged = true;

            msg = string.Empty;

            return true;
        }

        /// <summary>
        /// 设置小计（用于改数量）
        /// </summary>
        /// <param name="newSubtotal"></param>
        public bool SetSubtotalForQuantity(decimal newSubtotal, out string msg)
        {
            // Works out the quantity by dividing the subtotal by the current unit price, without
            // rounding: 45 / 15 gives 3, and 50 / 15 gives about 3.333.
            if (newSubtotal < 0)
            {
                msg = "小计金额不正确，请重新输入！".Localize();
                return false;
            }

            // 含口味的商品不支持凑整
            if (SubtotalCalculator.HasSubItem())
            {
                msg = "暂不支持口味商品凑整功能！".Localize();
                return false;
            }

            // 如果售价为0，不支持直接计算数量
            if (discountedPrice == 0)
            {
                // Refused because the division below needs a non-zero unit price.
                msg = "单价为0，无法计算数量!".Localize();
                return false;
            }

            // Lines with sub-items were already refused above, so the subtotal is exactly price
            // times quantity here.
            var newQuantity = newSubtotal / discountedPrice;
            quantity = newQuantity;
            RaiseNotifyPropertyChanged("Quantity");

            subtotal = newSubtotal;


            // Marks the edit as a subtotal edit, so later SetQuantity calls scale sub-items by the
            // rate, and confirm compares against PromotionalMoney.
            PriceChangedMode = PriceChangedMode.Subtotal;

            // 数量已更改
            QuantityChanged = true;
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 设置小计（用于改价）如果通过单个促销价格判断是不管用的，因为你实际上还可以通过单种商品总折扣来更改。
        /// </summary>
        /// <param name="newSubtotal"></param>
        public bool SetSubtotalForDiscount(decimal newSubtotal, out string msg)
        {
            // A negative subtotal is refused; zero is allowed.
            if (newSubtotal < 0)
            {
                msg = "小计金额不正确，请重新输入！".Localize();
                return false;
            }

            // 如果数量为0，不支持推算折扣
            if (Quantity == 0)
            {
                // The per-unit amount below divides by Quantity.
                msg = "数量为0，无法推算商品折扣！".Localize();
                return false;
            }

            //需折扣部分的小计
            var subtotalForApply = systemPrice * Quantity + SubtotalCalculator.CalculateSubItemOriginalSubtotal(Quantity);

            //不需折扣部分的小计
            var disableDiscountSubItemSubtotalForApply = SubtotalCalculator.CalculateSubItemDisableDiscountOriginalSubtotal(Quantity);

            // Only this part can be scaled by a rate; the disabled sub-items stay at full price.
            var diffSubtotal = subtotalForApply - disableDiscountSubItemSubtotalForApply; //用于打折部分的价格

            var oldSubtotal = subtotal;
            // The sign of this difference picks which checks apply: raising the subtotal gets the
            // range and setting checks, and lowering it gets the sub-item floor check.
            var diffOldNewSubtotal = newSubtotal - oldSubtotal;

            if (diffOldNewSubtotal > 0)
            {
                // For example, an undiscounted total of 46 times 10 allows up to 460.
                var maxDiscountedSubtotal = subtotalForApply * DiscountMaxRange;

                if (maxDiscountedSubtotal <= 0)
                {
                    // When the undiscounted total is 0, the cap falls back to MaxPriceRange per
                    // unit of quantity.
                    maxDiscountedSubtotal = MaxPriceRange * Quantity;
                }

                if (newSubtotal > maxDiscountedSubtotal)
                {
                    msg = "改小计幅度过大，请重新输入！".Localize();
                    return false;
                }

                // This compares against the undiscounted total, not the current subtotal.
                if (configRepository.EqualsValue(UserConfigKeys.NotAllowUpAmountAuth, "1") && newSubtotal > subtotalForApply)
                {
                    msg = "对不起，后台已限制不允许改高价！".Localize();
                    return false;
                }
            }
            else if (diffOldNewSubtotal < 0)
            {
                // The disabled sub-items cannot be discounted, so a subtotal below their share is
                // refused. With a share of 2, a new subtotal of 1 fails.
                if (disableDiscountSubItemSubtotalForApply > 0 && newSubtotal < disableDiscountSubItemSubtotalForApply)
                {
                    msg = "暂不支持口味改价！".Localize();
                    return false;
                }
            }

            //计算折扣，除数为0时单独处理
            if (subtotalForApply == 0)
            {
                // Nothing can be priced relative to a zero total, so the rate, amount and price
                // reset to their neutral values.
                discountRate = 100;
                RaiseNotifyPropertyChanged("DiscountRate");

                discountAmount = 0;
                RaiseNotifyPropertyChanged("DiscountAmount");

                discountedPrice = default(decimal);
                RaiseNotifyPropertyChanged("DiscountedPrice");
            }
            else
            {
                //disableDiscountSubItemSubtotalForApply为不需折扣的口味，newSubtotal为需改价的商品的小计
                var discountableSubtotal = newSubtotal - disableDiscountSubItemSubtotalForApply;
                // This difference is 0 when nothing discountable remains, for example when the
                // system price is 0 and every sub-item is disabled.
                if (diffSubtotal == 0)
                {
                    discountRate = 100;
                    RaiseNotifyPropertyChanged("DiscountRate");
                    discountAmount = 0;
                    RaiseNotifyPropertyChanged("DiscountAmount");
                    discountedPrice = default(decimal);
                    RaiseNotifyPropertyChanged("DiscountedPrice");
                }
                else
                {
                    // Example: apply 46, disabled share 2, new subtotal 24. The rate is 22 / 44 *
                    // 100 = 50, the amount is (46 - 24) / 2 = 11, and the price is 20 * 50 / 100 =
                    // 10.
                    discountRate = discountableSubtotal / diffSubtotal * 100;
                    RaiseNotifyPropertyChanged("DiscountRate");

                    // Positive when the subtotal is lowered, matching what SetDiscountRate and
                    // SetDiscountedPrice store.
                    discountAmount = (subtotalForApply - newSubtotal) / Quantity;
                    RaiseNotifyPropertyChanged("DiscountAmount");

                    discountedPrice = SystemPrice * discountRate / 100;
                    RaiseNotifyPropertyChanged("DiscountedPrice");
                }
            }

            // Stored last so that the direction check above compared against the previous
            // subtotal.
            subtotal = newSubtotal;

            PriceChangedMode = PriceChangedMode.Subtotal;

            msg = string.Empty;

            return true;
        }

        /// <summary>
        /// 开启服务员身份验证界面，只有通过认证才能改价格
        /// </summary>
        /// <param name="requestDiscountRate">申请的折扣率</param>
        /// <param name="requestDiscountAmount">申请的折扣金额</param>
        /// <param name="retryCashierAuths">需验证的权限</param>
        /// <returns>成功或失败</returns>
        public bool ShowCashierAuthDialog(decimal? requestDiscountRate, decimal? requestDiscountAmount, CashierAuthVerify retryCashierAuths)
        {
            // The result is read from args after RaiseEvent returns, so a handler has to set
            // IsSuccessed before it returns.
            var args = new RequestCashierManagerEventArgs
            {
                CashierAuthVerify = retryCashierAuths,
                EnableUseCashierManagerAuth = true,
                RequestDiscountAmount = requestDiscountAmount,
                RequestDiscountRate = requestDiscountRate,
            };

            new RequestCashierManagerEvent().RaiseEvent(args);

            if (args.IsSuccessed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 确认更改
        /// </summary>
        /// <param name="msg">消息</param>
        public bool OnConfirm(out string msg)
        {
            // The price step runs first and writes to the line directly, so a quantity step that
            // fails afterwards leaves the price changes in place.
            if (!OnConfirmPrice(out msg))
            {
                return false;
            }

            if (!OnConfirmQuantity(out msg))
            {
                return false;
            }

            msg = string.Empty;

            return true;
        }

        // 金额需求判断，商品数量不参与判断
        private bool EffectivePriceEdit()
        {
            // Stays 0 in None mode, so with no price edit this method returns false.
            decimal diffPriceChanged = 0;
            switch (PriceChangedMode)
            {
                case PriceChangedMode.Price:
                    // Compared with the line's stored promotional price; for example, 15.004
                    // against 15 differs by 0.004, which is below the 0.01 threshold, so nothing
                    // is applied.
                    diffPriceChanged = Math.Abs((shoppingcartItem.PromotionalPrice - DiscountedPrice));
                    break;
                case PriceChangedMode.Subtotal:
                    // A missing PromotionalMoney counts as 0.
                    diffPriceChanged = Math.Abs((shoppingcartItem.PromotionalMoney.GetValueOrDefault() - Subtotal));
                    break;
            }

            if (PriceChangedMode == PriceChangedMode.Rate)
            {
                // Rate edits use an exact comparison with the stored ManualDiscount, not the price
                // threshold.
                return shoppingcartItem.ManualDiscount != DiscountRate; // 与变更前的折扣率作对比
            }

            return diffPriceChanged >= MIN_PRICE_CHANGE_THRESHOLD;
        }

        /// <summary>
        /// 确认价格更改
        /// </summary>
        /// <param name="msg">消息</param>
        private bool OnConfirmPrice(out string msg)
        {
            if (PriceChangedMode != PriceChangedMode.None)  // 变更前后的价格是否不同
            {
                // In this mode, an edited price equal to the line's Price skips all further
                // checks. Instead, the user is asked whether to drop promotions, and that answer
                // is the result of the price step.
                if (PosClientContext.IsChineseFood)
                {
                    msg = string.Empty;
                    if (this.DiscountedPrice == shoppingcartItem.Price)
                    {
                        ApplyDisableDiscountWhenRestoredOriginalPrice();
                        return true;
                    }
                }

                // Every write-back below requires a change larger than the thresholds in
                // EffectivePriceEdit.
                if (EffectivePriceEdit())
                {
                    var product = shoppingcartItem.BelongProduct;

                    // Checks the product's minimum selling price against the edited unit price
                    // before any authorization dialog.
                    if (!shoppingcartInstance.CheckLimitMinSellPrice(product, discountedPrice, out msg))  //判断最低售价
                    {
                        return false;
                    }

                    if (!shoppingcartInstance.CheckChangeReason(shoppingcartItem, out msg))
                    {
                        return false;
                    }

                    // A zero price is treated as a give-away; it needs a gift product and a
                    // separate gift authorization, whatever the edit mode.
                    if (discountedPrice == 0)
                    {
                        if (product.isGift != GIFT_FLAG_VALUE) //判断商品是否赠品
                        {
                            msg = string.Format("商品【{0}】非赠品，无法赠送！".Localize(), product.name);
                            return false;
                        }

                        // 请求验证
                        if (!Cashier.Current.AuthVerifyForGift(product.uId, true)) //判断赠送双重权限
                        {
                            msg = string.Empty;
                            return false;
                        }

                        // The line becomes a gift: ManualDiscount is set to 100 and ManualPrice is
                        // cleared.
                        shoppingcartItem.IsGive = true;
                        shoppingcartItem.ManualDiscount = 100;
                        shoppingcartItem.ManualPrice = null;  // 人为价格清零
                    }
                    else if (PriceChangedMode == PriceChangedMode.Price)
                    {
                        // A price edit stores ManualPrice and clears ManualAmount, so a reopened
                        // editor no longer prefers an earlier subtotal override.
                        if (!ShowCashierAuthDialog(discountRate, DiscountAmount,
                                CashierAuthVerifyConstant.ShoppingChangePrice))  //判断修改价格双重权限
                        {
                            msg = string.Empty;
                            return false;
                        }

                        shoppingcartItem.IsGive = false;
                        shoppingcartItem.ManualPrice = this.discountedPrice;
                        shoppingcartItem.ManualDiscount = 100;
                        shoppingcartItem.ManualAmount = null;
                        shoppingcartItem.PromotionalPrice = this.discountedPrice;
                    }
                    else if (PriceChangedMode == PriceChangedMode.Subtotal)
                    {
                        // A subtotal edit keeps the subtotal in ManualAmount, which
                        // InitShoppingcartItem reads back as the line's subtotal.
                        if (!ShowCashierAuthDialog(discountRate, DiscountAmount,
                                CashierAuthVerifyConstant.ShoppingChangePrice))  //判断修改价格双重权限
                        {
                            msg = string.Empty;
                            return false;
                        }

                        shoppingcartItem.IsGive = false;
                        shoppingcartItem.ManualPrice = null;
                        shoppingcartItem.ManualDiscount = this.discountRate;
                        shoppingcartItem.ManualAmount = this.Subtotal;
                        shoppingcartItem.PromotionalPrice = this.discountedPrice;
                    }
                    else if (PriceChangedMode == PriceChangedMode.Rate)
                    {
                        // A rate edit asks for the discount permission instead of the change-price
                        // permission used above.
                        if (!ShowCashierAuthDialog(discountRate, DiscountAmount,
                                CashierAuthVerifyConstant.ShoppingDisount))  //判断修改折扣双重权限
                        {
                            msg = string.Empty;
                            return false;
                        }

                        shoppingcartItem.IsGive = false;
                        shoppingcartItem.ManualPrice = null;
                        shoppingcartItem.ManualDiscount = this.discountRate;
                        shoppingcartItem.ManualAmount = null;
                        shoppingcartItem.PromotionalPrice = this.discountedPrice;
                    }
                }
            }

            // This point is also reached when nothing was applied, either because the mode is None
            // or because the change was below the threshold.
            msg = string.Empty;

            return true;
        }

        /// <summary>
        /// A Yes answer sets DisableDiscount to true, and any other result sets it to false, so the
        /// flag is always overwritten.
        /// </summary>
        private void ApplyDisableDiscountWhenRestoredOriginalPrice()
        {
            var instance = InstanceFactory.Current.GetInstance<IMessageController>();
            instance.SetOwner(owner);

            var result = instance.OKCancel("单价已被修改，是否放弃促销优惠？".Localize(), "商品促销提示".Localize(), "按单价销售".Localize(), "按促销价格".Localize());

            // 按折后单价销售，服务费为单价*数量（按整个商品）
            if (result == MessageBoxResult.Yes)
            {
                // 按折后单价销售，服务费为单价*数量（按整个商品）
                shoppingcartItem.DisableDiscount = true;
            }
            else
            {
                //按折前单价销售，服务费为服务费部分计算单价*数量
                shoppingcartItem.DisableDiscount = false;
            }
        }

        /// <summary>
        /// 确认数量更改
        /// </summary>
        /// <param name="msg">消息</param>
        private bool OnConfirmQuantity(out string msg)
        {
            // Compares with the quantity still stored on the line. For example, going from 2 to
            // 3.5 calls IncreaseQuantity with 1.5, and going from 3 to 1 calls DecreaseQuantity
            // with 2.
            if (QuantityChanged)
            {
                var originalQuantity = shoppingcartItem.Quantity;
                var diffQuantity = Quantity - originalQuantity;

                if (Math.Abs(diffQuantity) >= MIN_QUANTITY_CHANGE_THRESHOLD)
                {
                    if (diffQuantity > 0)
                    {
                        if (!shoppingcartInstance.IncreaseQuantity(shoppingcartItem, diffQuantity, ShoppingcartCheckoutMode.None, out msg))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // The difference is negated so that DecreaseQuantity receives a positive
                        // amount.
                        if (!shoppingcartInstance.DecreaseQuantity(shoppingcartItem, -diffQuantity, ShoppingcartCheckoutMode.None, out msg))
                        {
                            return false;
                        }
                    }
                }
            }

            msg = string.Empty;
            return true;
        }
    }
}
