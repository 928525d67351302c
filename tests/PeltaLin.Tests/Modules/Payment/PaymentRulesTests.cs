/*
 * Runs each payment method of the payment module against one in-memory cart and checks the amount
 * it takes, the change, the credit and the errors it reports. The constructor maps the till's
 * setting, user-config and member repositories for every test; most tests then select a payment on
 * a Cart, set the amount asked and call Caculate through Pay. Later tests replace one service
 * (deposits, external points, the user config) for their own run and map back what the till's
 * start maps when the service is one the start maps. View models that derive WPF types are built
 * bare and filled by reflection.
 */
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.PaymentModule.Implementations;
using Xunit;

namespace PeltaLin.Tests.Modules.Payment
{
    // The payment rules of PeltaLin.PaymentModule on one cart: how much each method pays of what is owed.
    [Collection("Domain database")]
    public class PaymentRulesTests : System.IDisposable
    {
        /// <summary>
        /// Created by its field initializer before the constructor body runs, so the till's start
        /// is in place before the repositories below are mapped; it is disposed with the test.
        /// </summary>
        private readonly PeltaLin.Tests.PosTouch.TillStart till = new PeltaLin.Tests.PosTouch.TillStart();

        /// <summary>
        /// Answers every read with the default the caller passes and every lookup with null, so
        /// each payment rule falls back to its built-in default.
        /// </summary>
        private class Settings : ISystemSettingRepository
        {
            public Dictionary<string, PeltaLin.Domain.Objects.SystemSetting> GetAll(bool fromEmptyDb = false) => null;
            public PeltaLin.Domain.Objects.SystemSetting Get(SystemSettingKey key) => null;
            public IEnumerable<PeltaLin.Domain.Objects.SystemSetting> GetSettings(params SystemSettingKey[] keys) => null;
            public string GetValue(SystemSettingKey key, string defVal = "") => defVal;
            public string GetValue(int userConfigKey, SystemSettingKey key, string defVal = "") => defVal;
            public string GetValue(string key, string defVal = "") => defVal;
            /// <summary>
            /// Because GetValue hands back the default, comparing against the default keeps the two
            /// methods consistent: a value equals the setting only when it equals the default.
            /// </summary>
            public bool EqualsValue(SystemSettingKey key, string value, string defVal = "") => value == defVal;
            public bool EqualsValue(string key, string value, string defVal = "") => value == defVal;
            public PeltaLin.Domain.Objects.SystemSetting Set(SystemSettingKey key, string value, string remark = "") => null;
            public PeltaLin.Domain.Objects.SystemSetting Set(string id, string value, string remark = "") => null;
            public bool DeleteById(string id) => false;
            public bool Delete(SystemSettingKey key) => false;
            public bool Clear(bool clearDb = false) => false;
            public bool NewSupplyChain() => false;
            public bool NewSupplyChainExpired() => false;
            public void UpdateSettingByPlan(long planUid) { }
            public void RefreshCache(string syncEntityName) { }
        }

        /// <summary>
        /// Reports every user setting as its default, except the one switch in CapMemberCardAmount.
        /// </summary>
        private class UserConfig : IUserConfigRepository
        {
            // The till's setting that keeps the member card from paying by itself the part of the order it can cover.
            public bool CapMemberCardAmount;
            public string GetValue(UserConfigKeys key, bool inDb = false) => "";
            public string GetValue(UserConfigKeys key, string defaultValue) => defaultValue;
            /// <summary>
            /// True only when CapMemberCardAmount is set, the key is
            /// EnableMaxCustomerAutoCalculateAmount and the value asked for is "1"; every other key
            /// or value reads false.
            /// </summary>
            public bool EqualsValue(UserConfigKeys key, string equalValue = "1") => CapMemberCardAmount && key == UserConfigKeys.EnableMaxCustomerAutoCalculateAmount && equalValue == "1";
            public bool EqualsValue(UserConfigKeys key, string equalValue, bool allowEmpty = false, bool inDb = false) => false;
            public bool EqualsValue(UserConfigKeys key, string equalValue, string defaultValue = "", bool inDb = false) => false;
            public string GetValueFromDb(UserConfigKeys key, string defaultValue = "") => defaultValue;
            public bool EqualsValueFromDb(UserConfigKeys key, string equalValue, string defaultValue = "") => false;
            public void RefreshCache() { }
            public bool IsExistContainsKey(UserConfigKeys key, bool inDb = false) => false;
            public List<PeltaLin.Domain.Objects.UserConfig> GetAllUserConfigs() => new List<PeltaLin.Domain.Objects.UserConfig>();
            public bool Save(UserConfigKeys key, string value) => false;
            public bool SaveUserConfig(PeltaLin.Domain.Objects.UserConfig userConfig) => false;
            public void RefreshCache(string syncEntityName) { }
        }

        /// <summary>
        /// Has no last member, categories, attributes or deposit rule, so the member a test gives
        /// the cart is the only member data a payment sees.
        /// </summary>
        private class Customers : ICutsomerRepository
        {
            public Customer GetLastCustomer() => null;
            public bool AddLastCustomer(Customer c) => false;
            public bool ClearLastCustomer() => false;
            public List<CustomerCategory> GetCustomerCategorys() => null;
            public IEnumerable<decimal> GetCustomerCategoryDiscounts() => null;
            public UserCustomerAttribute GetUserCustomerAttributeByAttributeKey(string attributeKey) => null;
            public List<UserCustomerAttribute> GetAllUserCustomerAttributes() => null;
            public decimal? GetCustomerDepositRule() => null;
            public void RefreshCache(string syncEntityName) { }
        }

        // A cart of a given payable amount; selected payments are kept by the base context.
        internal class Cart : PaymentCaculateContext
        {
            /// <summary>
            /// OrderAmount and the payable amount both start at the given amount; the message from
            /// SetPayableAmount is discarded, so a refused amount goes unnoticed here.
            /// </summary>
            public Cart(decimal amount) { OrderAmount = amount; SetPayableAmount(amount, out _); }
            public override long OrderUId => 1;
            public override int UseCouponCount => 0;
            public override decimal GetPassProductAmount() => 0m;
            public override bool GetCanUsePrepaidCard(IPayment p, IEnumerable<PrepaidCardDto> s, out IEnumerable<PrepaidCardCost> c, out string m) { c = null; m = null; return false; }
            public override bool InitOrderInfo(out string m) { m = null; return true; }
            public override bool SetUseCoupons(IEnumerable<CouponCost> c, out decimal d, out string m) { d = 0; m = null; return false; }
            public override bool GetUnusedCouponReasons(out IEnumerable<UnusedCoupon> c, out string m) { c = null; m = null; return false; }
            public override bool SetUseShoppingcard(IPayment p, IEnumerable<ShoppingCardDto> s, out string m) { m = null; return false; }
            public override bool GetCanUseShoppingcard(IPayment p, IEnumerable<ShoppingCardDto> s, out IEnumerable<ShoppingCardCost> c, out string m) { c = null; m = null; return false; }
            public override bool SetOrderDiscount(decimal d, out decimal a, out string m) { a = 0; m = null; return false; }
            public override bool SetRequestOrderAmount(decimal? a, out string m) { m = null; return false; }
            public override bool SetUsePoint(ref decimal p, out decimal a, out string m) { a = 0; m = null; return false; }
            public override decimal GetExchangeMoneyByCustomerPoint(ref decimal p) => 0m;
            public override void GetMaxMinUseCustomerPoint(out decimal max, out decimal min) { max = min = 0; }
            /// <summary>
            /// Selected payments are appended with no check for one already in the list; the base
            /// context's paid amount and change read this list.
            /// </summary>
            public override bool OnPaymentSelected(IPayment p, out string m) { m = null; SelectedPayments.Add(p); return true; }
            public override bool OnSelectedPaymentsChanged(IPayment p, out string m) { m = null; return true; }
            /// <summary>
            /// Returns false when the payment was never selected, as List.Remove does.
            /// </summary>
            public override bool OnRemovePayment(IPayment p, out string m) { m = null; return SelectedPayments.Remove(p); }
            public override bool OnClearPayments(out string m) { m = null; SelectedPayments.Clear(); return true; }
            public override bool OnPayableAmountChanged(IPayment p, out string m) { m = null; return true; }
            public override bool OnCompleted(out string m) { m = null; return true; }
            public override bool OnCompletedBefore(out string m) { m = null; return true; }
            public override bool OrderConfirmation(out string m) { m = null; return true; }
            public override bool ChangeCustomer(Customer c, bool r, out string m) { m = null; Customer = c; return true; }
            /// <summary>
            /// Ignores the payment and changes the member exactly as ChangeCustomer does.
            /// </summary>
            public override bool ChangeCustomerWithPayment(IPayment p, Customer c, bool r, out string m) => ChangeCustomer(c, r, out m);
            public override string GetOrderSN() => "T1";
            /// <summary>
            /// The original amount is the constructor's amount, so no discount or coupon ever
            /// lowers it.
            /// </summary>
            public override decimal GetOriginalAmount() => OrderAmount;
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so these mappings are made again before every
        /// test and an override a test makes (as the member-card cap test does) does not carry into
        /// the next one.
        /// </summary>
        public PaymentRulesTests()
        {
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => new Settings());
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfig());
            InstanceFactory.Current.MapDelegate<ICutsomerRepository>(() => new Customers());
        }

        public void Dispose()
        {
            till.Dispose();
        }

        /// <summary>
        /// The payment is selected before the amount is set and calculated, so Caculate finds it
        /// among the cart's payments; the message from selecting is overwritten by the one Caculate
        /// gives.
        /// </summary>
        private static bool Pay(IPayment payment, Cart cart, decimal request, out string msg)
        {
            cart.OnPaymentSelected(payment, out msg);
            cart.RequestPayAmount = request;
            return payment.Caculate(cart, out msg);
        }

        [Fact]
        public void Cash_HandedOverAboveTheTotal_GivesChange()
        {
            // Traced: 70 owed and 100 handed over, so cash pays 70 and the 30 above the total is
            // change on both the payment and the cart.
            var cart = new Cart(70m);
            var cash = new CashPayment();

            Assert.True(Pay(cash, cart, 100m, out _));

            Assert.Equal(70m, cash.PayAmount);
            Assert.Equal(30m, cash.Change);
            Assert.Equal(30m, cart.ChangeAmount);
        }

        [Fact]
        public void Cash_BelowTheTotal_PaysWhatWasHandedOver_AndLeavesTheRestOwed()
        {
            // 50 of 70 handed over: cash pays 50, gives no change, and 70 payable less 50 paid
            // leaves 20 owed.
            var cart = new Cart(70m);
            var cash = new CashPayment();

            Assert.True(Pay(cash, cart, 50m, out _));

            Assert.Equal(50m, cash.PayAmount);
            Assert.Equal(0m, cash.Change);
            // GetPaidAmount is given null here, and the result read as the sum of what the
            // selected payments pay.
            Assert.Equal(20m, cart.PayableAmount - cart.GetPaidAmount(null));
        }

        [Fact]
        public void SplitPayment_CashTakesOnlyWhatTheMemberCardLeft()
        {
            // The member built here has 40 as the amount the card can pay; the card pays those 40
            // of 100 first.
            var cart = new Cart(100m);
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 40m), false, out _);
            var card = new StoreValueCardPayment();
            Assert.True(Pay(card, cart, 40m, out var cardMsg), cardMsg);

            var cash = new CashPayment();
            // With the card's 40 already paid, cash owes 60 of the 100 it is handed, so 40 comes
            // back as change.
            Assert.True(Pay(cash, cart, 100m, out _));

            Assert.Equal(40m, card.PayAmount);
            Assert.Equal(60m, cash.PayAmount);
            Assert.Equal(40m, cash.Change);
        }

        [Fact]
        public void MemberBalance_BelowTheRequest_IsRefused()
        {
            // A member with 20 and an order of 50: asking the card for all 50 is refused, the cart
            // records the insufficient-balance code and the message names it.
            var cart = new Cart(50m);
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 20m), false, out _);

            Assert.False(Pay(new StoreValueCardPayment(), cart, 50m, out var msg));

            Assert.Equal(PaymentErrorCode.CustomerInsufficientBalance, cart.ErrorCode);
            Assert.Contains("余额不足", msg);
        }

        // The amount split the payment page asks for while cash is being typed: the chain of
        // CalculateAmountServiceFactory.Create (page without payment panel).
        [Fact]
        public void SplitPayment_CashFillsWhatTheMemberBalanceCannotCover()
        {
            var cart = new Cart(100m);
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 40m), false, out _);
            var card = new StoreValueCardPayment();
            var cash = new CashPayment();
            // Both payments are only selected, not calculated: the rule chain below decides the
            // split rather than each payment's Caculate.
            cart.OnPaymentSelected(card, out _);
            cart.OnPaymentSelected(cash, out _);
            var rules = new CalculateAmountService();
            rules.AddRules(new CalculateAmountRule[] { new RefreshPaymentListRule(), new ZeroCalculablePaymentRule(),
                new OneCalculablePaymentRule(), new NotAllowedCalculationPaymentInputRule(), new NonCashInputRule(),
                new NotAllowedCalculationCashInputRule(), new ThreeCalculablePaymentRule() });

            // The delegate gives the card a typed 80 and every other payment no typed amount; cash
            // is marked as the payment being typed into, so its share is what is left of the 100.
            var split = rules.Calculate(new CalculateAmountRequest(cart, p => p == card ? 80m : (decimal?)null) { InputingRequestPayAmountPayment = cash });

            // The card's 80 is cut to the member's 40, and cash fills the other 60 of the 100
            // owed.
            Assert.True(split.GetCalculatedAmount((IPaymentCalculable)card, out var onCard));
            Assert.True(split.GetCalculatedAmount((IPaymentCalculable)cash, out var inCash));
            Assert.Equal(40m, onCard);
            Assert.Equal(60m, inCash);
        }

        // The multi-card payment: a card picked when cash and the cards picked before it already
        // cover the order takes nothing. Its view models are WPF Bindables (no constructor or change
        // notice under Mono), so they are made bare with the fields the card's amount cap reads.
        [Fact]
        public void MultiCard_PickedWhenTheOrderIsAlreadyCovered_TakesNothing()
        {
            var cart = new Cart(100m);
            // 30 of 100 is paid in cash, so 70 remains before any card is picked.
            Assert.True(Pay(new CashPayment(), cart, 30m, out _));
            var cards = new System.Collections.ObjectModel.ObservableCollection<PeltaLin.PaymentModule.ThirdPayMultipleCardPaymentItemViewModel>();
            var page = Bare<PeltaLin.PaymentModule.ThirdPayMultipleCardPaymentViewModel>();
            // ReadOnlyObservableCollection wraps the live list, so the cards added to cards below
            // are visible through PayCards.
            page.GetType().GetProperty("PayCards").SetValue(page, new System.Collections.ObjectModel.ReadOnlyObservableCollection<PeltaLin.PaymentModule.ThirdPayMultipleCardPaymentItemViewModel>(cards));
            foreach (var balance in new[] { 80m, 50m })
            {
                var card = Bare<PeltaLin.PaymentModule.ThirdPayMultipleCardPaymentItemViewModel>();
                Set(card, "_paymentViewModel", page);
                Set(card, "_context", cart);
                // The first card holds 80 and the second 50.
                card.GetType().GetProperty("Balance").SetValue(card, balance);
                cards.Add(card);
            }
            // The first card is selected using 80, which with cash's 30 covers the order's 100 in
            // full.
            Set(cards[0], "_isSelected", true);
            Set(cards[0], "_useAmount", 80m);

            // The second card is asked for its whole 50; with nothing left owed its use amount
            // comes back as 0.
            var useAmount = (decimal)cards[1].GetType().GetMethod("GetUseAmount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(cards[1], new object[] { 50m });

            Assert.Equal(0m, useAmount);
        }

        /// <summary>
        /// GetUninitializedObject runs no constructor and no field initializer, so every field
        /// starts at its default until a test sets it.
        /// </summary>
        private static T Bare<T>() => (T)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(T));

        /// <summary>
        /// Looks up instance non-public fields on the object's runtime type only; a wrong name
        /// returns null from GetField and throws on SetValue.
        /// </summary>
        private static void Set(object o, string field, object value) => o.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);

        // A partly paid order: what was paid before (less its refunds) is booked as one payment
        // whose amount can't be changed.
        [Fact]
        public void PartialPay_EarlierPaymentsLessRefunds_AreBooked_AndAnotherAmountIsRefused()
        {
            // 30 paid and then 5 refunded (the second row's Uidx matches the first's UId) leaves
            // 25 already paid.
            var cart = new Cart(100m);
            cart.PartialPaidInfo = new PartialPaidInfo { PaidOrRefundedPaymentInfos = new List<PaidTicketPayment> {
                new PaidTicketPayment { UId = 7, Amount = 30m }, new PaidTicketPayment { Uidx = 7, Amount = -5m } } };
            var paid = new PaidPayment();

            // Asking exactly the 25 paid is accepted and booked as the payment's amount.
            Assert.True(Pay(paid, cart, 25m, out _));
            Assert.Equal(25m, paid.PayAmount);
            // Asking 30, which differs from the 25 paid, is refused with the paid-amount mismatch
            // message.
            Assert.False(Pay(paid, cart, 30m, out var msg));
            Assert.Contains("已支付的金额不一致", msg);
        }

        [Fact]
        public void Cash_FullCheck_RefusesChangeThatDiffersFromTheOrder()
        {
            // 100 for 70 gives 30 change; setting the cart's change to 20 makes it disagree with
            // the order.
            var cart = new Cart(70m);
            var cash = new CashPayment();
            Pay(cash, cart, 100m, out _);
            cart.ChangeAmount = 20m;
            // With the full check on, Caculate compares the change against the order and refuses
            // the 20.
            cart.FullCheck = true;

            Assert.False(cash.Caculate(cart, out var msg));
            Assert.Contains("找零金额不一致", msg);
        }

        // A member who may owe: short balance is first put to the cashier, then the shortfall
        // goes on credit within the member's limit.
        [Fact]
        public void MemberCredit_ShortBalance_IsAskedFirst_ThenTheShortfallIsBookedOnCredit()
        {
            // Traced: 60 owed, 20 of balance, credit allowed up to 50; the 40 short is within the
            // limit.
            var cart = new Cart(60m);
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 20m) { Credit = 1, creditLimit = 50m }, false, out _);
            var card = new StoreValueCardPayment();

            // Before the cashier agrees, the card is refused and the cart asks for the credit
            // amount through its error code.
            Assert.False(Pay(card, cart, 60m, out _));
            Assert.Equal(PaymentErrorCode.RequestCustomerCreditAmount, cart.ErrorCode);

            cart.AllowCustomerCredit = true;
            // Caculate is called directly rather than through Pay, so the card is not selected a
            // second time; with credit allowed the 40 short goes on credit.
            Assert.True(card.Caculate(cart, out var msg), msg);
            Assert.Equal(40m, cart.CustomerCreditAmount);
        }

        // With the till's member-card cap on and cash beside the card, the card pays the whole balance and
        // the whole credit limit: the credit booked is the limit, not the shortfall of the amount asked.
        [Fact]
        public void MemberCredit_CardPaysBalanceAndLimit_TheWholeLimitIsBookedOnCredit()
        {
            // The test relies on this mapping taking the place of the constructor's for the rest
            // of this test, turning the member-card cap on.
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfig { CapMemberCardAmount = true });
            var cart = new Cart(100m);
            cart.ChangeCustomer(new Customer(9, "M", "9", 0m, 20m) { Credit = 1, creditLimit = 50m }, false, out _);
            var card = new StoreValueCardPayment();
            // Cash is selected beside the card before it is calculated; the cap is tested with
            // another payment present.
            cart.OnPaymentSelected(new CashPayment(), out _);
            cart.AllowCustomerCredit = true;

            Assert.True(Pay(card, cart, 60m, out var msg), msg);

            // Asked for 60, the card pays its 20 balance plus the whole 50 limit, 70, and the
            // credit booked is the 50 limit rather than the 40 short.
            Assert.Equal(70m, card.PayAmount);
            Assert.Equal(50m, cart.CustomerCreditAmount);
        }

        // Two pay coupons of the same configured payment: that payment pays both.
        [Fact]
        public void PayCoupons_TwoOfTheSamePayment_ArePaidTogetherByIt()
        {
            // Two coupons on the same code: 10 and 5 pay the 15 owed, while their business amounts
            // are 12 and 6.
            var cart = new CouponCart(15m, new PeltaLinPayCoupon { PayCode = 50, PayAmount = 10m, BusiPayAmount = 12m },
                new PeltaLinPayCoupon { PayCode = 50, PayAmount = 5m, BusiPayAmount = 6m });
            var couponPayment = new RecordPayment(50, "券", "券");
            // The package is given the payment that serves code 50, so both coupons go through
            // that one payment.
            var package = new PeltaLinPayCouponPackage();
            package.SetCurrentPackagePayment(new IPayment[] { couponPayment });

            Assert.True(Pay(package, cart, 15m, out var msg), msg);

            // The package and its one payment each pay 10 plus 5, 15.
            Assert.Equal(15m, package.PayAmount);
            Assert.Equal(15m, couponPayment.PayAmount);
            package.OnPreparePaymentProcess();
            // The business amount, 12 plus 6, is only 18 after the package prepares its payment
            // process.
            Assert.Equal(18m, couponPayment.BusiPayAmount);
        }

        /// <summary>
        /// The same cart that also hands over a fixed list of pay coupons and always reports
        /// success.
        /// </summary>
        private class CouponCart : Cart
        {
            private readonly PeltaLinPayCoupon[] coupons;
            public CouponCart(decimal amount, params PeltaLinPayCoupon[] coupons) : base(amount) { this.coupons = coupons; }
            public override bool GetPeltaLinPayCouponInfo(out IEnumerable<PeltaLinPayCoupon> payCoupons) { payCoupons = coupons; return true; }
        }

        [Fact]
        public void Subsidy_PaysTheOrderUpToWhatIsLeftOfIt()
        {
            // 50 of subsidy remain against an order of 30, so the subsidy pays all 30.
            var cart = new Cart(30m) { Subsidyamountstatitis = new Subsidyamountstatitis { remainsSubsidyAmount = 50m } };
            var subsidy = new CustomerSubsidyPayment();

            Assert.True(Pay(subsidy, cart, 30m, out _));
            Assert.Equal(30m, subsidy.PayAmount);
        }

        // The deposit service of the store: every charge and cancel it is sent is approved.
        private class Deposits : IDepositServices
        {
            /// <summary>
            /// Records the order of the charges and cancels the deposit payment sends; every other
            /// call reports failure.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            public bool AddDeposit(DepositSaveRequestModel r, out string m, out long u) { m = null; u = 0; return false; }
            public bool QueryDepositList(DepositQueryRequestModel r, out List<DepositDTO> l, out string m) { l = null; m = null; return false; }
            public bool PayDeposit(DepositPayRequestModel r, int t, out string m) { m = null; Calls.Add("pay"); return true; }
            public bool CancelDeposit(DepositCancelRequestModel r, int t, out string m) { m = null; Calls.Add("cancel"); return true; }
            public bool RefundDeposit(DepositRefundRequestModel r, int t, out string m) { m = null; return false; }
            public bool RefundDepositToCustomer(DepositRefundToCustomerRequestModel r, int t, out string m) { m = null; return false; }
            public DepositPageResponseModel SearchDepositPages(DepositPageRequestModel r, out string m) { m = null; return null; }
            public DepositPage SearchDepositDetail(long u, out string m) { m = null; return null; }
        }

        // The cashier takes the deposit off the order before paying, then puts it back and pays: the
        // deposit is charged.
        [Fact]
        public void Deposit_TakenOffBeforePaying_IsChargedWhenPaidAfterwards()
        {
            var deposits = new Deposits();
            InstanceFactory.Current.MapDelegate<IDepositServices>(() => deposits);
            // Cashier.Current is shared by the whole process, so it is saved here and put back in
            // the finally block even when an assert fails.
            var cashierBefore = Cashier.Current;
            Cashier.Current = new Cashier { UId = 11, JobNumber = "1001" };
            try
            {
                var cart = new Cart(70m);
                var deposit = new PeltaLin.PaymentModule.Implementations.DepositPayment();
                // A deposit of 100 is set against an order of 70; its message is not checked.
                deposit.SetDeposit(new DepositDTO { uid = 5, balance = 100m }, out _);
                // Cancelling before anything was charged succeeds without reaching the service,
                // which is why only the later "pay" is recorded.
                Assert.True(deposit.Cannel(null));

                // Paying afterwards still calculates and charges: the earlier cancel does not
                // block the deposit.
                Assert.True(Pay(deposit, cart, 70m, out var msg), msg);
                Assert.True(deposit.DoPay(null));

                Assert.Equal(PayStatus.Paid, deposit.PayStatus);
                // Exactly one call reached the service, the charge, and none for the cancel.
                Assert.Equal(new[] { "pay" }, deposits.Calls);
            }
            finally
            {
                Cashier.Current = cashierBefore;
                // Mapped back so later tests resolve the deposit service the till's start maps
                // instead of this recording one.
                InstanceFactory.Current.MapDelegate<IDepositServices>(() => new PeltaLin.Domain.Services.Implementations.DepositServices()); // as the till's start maps it
            }
        }

        // A card of the multi-card payment: it records each charge.
        private class Card : RecordPayment, IPaymentCallable
        {
            /// <summary>
            /// Counts every DoPay; HasPayAction turns true after the first charge.
            /// </summary>
            public int Charges;
            public Card(int code) : base(code, "卡", "卡") { }
            public bool HasPayAction => Charges > 0;
            /// <summary>
            /// Each charge marks the card paid and reports success, so any charge the package makes
            /// shows up in Charges.
            /// </summary>
            public override bool DoPay(System.Action<ProgressStep> c) { Charges++; PayStatus = PayStatus.Paid; return true; }
            public bool DoRefund(out string m) { m = null; PayStatus = PayStatus.Refunded; return true; }
            public bool Cannel(System.Action<ProgressStep> c) { PayStatus = PayStatus.Canceled; return true; }
            public bool DoManualCompletion(ManualCompletionInformation i, System.Action<ProgressStep> c) => false;
        }

        // The cashier cancels the multi-card payment after it started and before it charges its next
        // card: no further card is charged.
        [Fact]
        public void MultiCard_CancelledBeforeItsNextCard_ChargesNoFurtherCard()
        {
            // Two cards put straight into the package's successful payments through reflection on
            // the base package type.
            var cards = new[] { new Card(61), new Card(62) };
            var package = new AggregateThirdPayMultipleCardPackage("卡项", 60);
            typeof(BasePaymentPackage).GetProperty("SuccessPayments").SetValue(package, cards);

            // Cancelling succeeds, and a later DoPay is refused, so neither card's DoPay adds to
            // its Charges.
            Assert.True(package.Cannel(null));
            Assert.False(package.DoPay(null));

            Assert.Equal(0, cards[0].Charges + cards[1].Charges);
        }

        // The external points service: it answers each charge and cancel with the given status.
        private class PointsService : IExternalCustomerPointsService
        {
            /// <summary>
            /// The status strings UsePoint and CancelPoint answer with, changed between calls in
            /// the test.
            /// </summary>
            public string PayStatus, CancelStatus;
            /// <summary>
            /// Every query offers 30 of deduction in the amount currency, matching the switch row
            /// the test inserts.
            /// </summary>
            public bool QueryPoint(ExternalCustomerPointsQueryPointRequestModel r, int t, out ExternalCustomerPointsQueryPointResponseModel s, out string m) { m = null; s = new ExternalCustomerPointsQueryPointResponseModel { deductAmount = 30m, currencyType = "amount" }; return true; }
            public bool UsePoint(ExternalCustomerPointsUsePointRequestModel r, int t, out ExternalCustomerPointsUsePointResponseModel s, out string m) { m = null; s = new ExternalCustomerPointsUsePointResponseModel { payStatus = PayStatus, localOrderNo = "P-1" }; return true; }
            public bool CancelPoint(ExternalCustomerPointsCancelPointRequestModel r, int t, out ExternalCustomerPointsCancelPointResponseModel s, out string m) { m = null; s = new ExternalCustomerPointsCancelPointResponseModel { cancelStatus = CancelStatus }; return true; }
            /// <summary>
            /// Refunds always fail, so DoRefund on the points payment is expected to fail too.
            /// </summary>
            public bool RefundPoint(ExternalCustomerPointsRefundPointRequestModel r, int t, out ExternalCustomerPointsRefundPointResponseModel s, out string m) { m = null; s = null; return false; }
            public bool QueryDeduction(ExternalCustomerPointsQueryDeductionRequestModel r, int t, out ExternalCustomerPointsQueryDeductionResponseModel s, out string m) { m = null; s = null; return false; }
        }

        // A member pays 30 with external points and the points service refuses the charge, or later
        // its cancel: the payment is not taken as paid, nor the points as given back.
        [Fact]
        public void CustomerPoints_ChargeOrCancelRefusedByThePointsService_Fails()
        {
            var service = new PointsService { PayStatus = "fail", CancelStatus = "fail" };
            InstanceFactory.Current.MapDelegate<IExternalCustomerPointsService>(() => service);
            try
            {
                using (var connection = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.Cashier))
                {
                    // The switch row's code '70' and currency 'amount' match the payment built
                    // below with code 70 and the query's currency; the connection is disposed once
                    // the row is written.
                    connection.ExecuteNonQuery("INSERT INTO customerPointPaySwitch (id, code, usePeltalinCustomer, currencyType) VALUES (1, '70', 0, 'amount')");
                }
                var cart = new Cart(30m);
                var points = new CustomerPointsPayment(70, "积分", "points");
                // The member's points are queried before use, so the payment knows the 30 it may
                // deduct.
                Assert.True(points.QueryCustomerPoints("M1", out _, out var msg), msg);
                points.SetUseAmount(30m);
                Assert.True(Pay(points, cart, 30m, out msg), msg);

                // The service answers the charge with "fail", so the payment is not paid and ends
                // in the error status.
                Assert.False(points.DoPay(null));
                Assert.Equal(PayStatus.Error, points.PayStatus);

                service.PayStatus = "success";
                // With "success" the same payment now charges; the cancel then gets "fail" and is
                // refused, and the refund fails as RefundPoint does.
                Assert.True(points.DoPay(null));
                Assert.False(points.Cannel(null));
                Assert.False(points.DoRefund(out _));
            }
            finally
            {
                // Mapped back to the service class the till uses, in finally so a failed assert
                // does not leave the points service mapped.
                InstanceFactory.Current.MapDelegate<IExternalCustomerPointsService>(() => new PeltaLin.Domain.Services.Implementations.ExternalCustomerPointsService());
            }
        }

        [Fact]
        public void Cash_FullCheck_RefusesChangeAboveTheLargestNote()
        {
            var cart = new Cart(70m);
            var cash = new CashPayment();
            // 250 for 70 gives 180 of change, more than the largest note; the full check below
            // refuses it with a message naming 100.
            Pay(cash, cart, 250m, out _);
            cart.FullCheck = true;

            Assert.False(cash.Caculate(cart, out var msg));
            Assert.Contains("最大面值为100", msg);
        }
    }
}
