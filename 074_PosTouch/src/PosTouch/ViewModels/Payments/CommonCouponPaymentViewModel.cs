/*
 * Drives coupon payment on the touch payment page by wrapping a CommonCouponPayment in a view
 * model. Selecting the payment opens a dialog page where a code is typed on an on-screen numeric
 * keypad or passed in as a scan, and SearchCoupon asks the payment object to look it up and shows
 * the result as CurrentCoupon. ConfirmCommand copies that coupon into two parallel lists, the
 * view-side UsedCoupons and the payment's own UsedCoupons, and then runs ConfirmPayAmountCommand.
 * That command validates the coupons, caps the requested amount, recalculates and registers this
 * view model in the page's selected payments. Removing or unselecting clears both lists together,
 * and DoPay performs the redemption behind a waiting lock.
 */
using PeltaLin;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure.Extensions;
using PosTouch.ViewModels.Keyboards;
using PeltaLin.Core;
using PosTouch.Views;
using PosTouch.Views.Pages;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using PeltaLin.PaymentModule;
using PeltaLin.PaymentModule.Implementations;

namespace PosTouch.ViewModels.Payments
{
    public partial class CommonCouponPaymentViewModel : PaymentViewModel
    {
        /// <summary>
        /// Holds the same payment object handed to the base class, cast to CommonCouponPayment; the
        /// constructor reads it straight away, so the payment passed in is expected to be of that
        /// type.
        /// </summary>
        CommonCouponPayment commonCouponPayment;

        public CommonCouponPaymentViewModel(PaymentPageViewModel pageViewModel, PaymentCaculateContext context, IPayment payment)
            : base(pageViewModel, context, payment)
        {
            commonCouponPayment = payment as CommonCouponPayment;
            EnableAutoComplete = false;
            // Copied once at construction; the setter is private and set only here, so later
            // changes to the payment's mode are not reflected.
            UseScanAndConsumeMode = commonCouponPayment.UseScanAndConsumeMode;
            // Builds the keypad before the page is created, so the page can bind to
            // KeyboardViewModel and KeyItemViewModels.
            InitKeyborad();
        }

        private bool _useScanAndConsumeMode;
        public bool UseScanAndConsumeMode
        {
            get => _useScanAndConsumeMode;
            private set
            {
                _useScanAndConsumeMode = value;
                NotifyPropertyChanged("UseCashCouponRequest");
            }
        }

        /// <summary>
        /// A payment already marked Paid while in scan-and-consume mode is treated as finished:
        /// Payed is set and true returned without calling the payment again. Otherwise the
        /// payment's DoPay runs inside WaitingWorkerThread.Lock with a localized title and wait
        /// message, and ShowProgressStep receives its progress steps.
        /// </summary>
        protected override bool DoPay()
        {
            if (commonCouponPayment.PayStatus == PayStatus.Paid && commonCouponPayment.UseScanAndConsumeMode ==true )
            {
                this.Payed = true;
                return true;
            }
            return WaitingWorkerThread.Lock(LocalizeExtensions.Localize("团购券核销"), LocalizeExtensions.Localize("系统正在进行团购券核销，请稍候..."), () =>
            {
                // The assignment both stores the result in Payed and returns that same value to
                // the lock.
                return this.Payed = commonCouponPayment.DoPay(ShowProgressStep);
            });
        }

        protected override bool DoRefund(out string msg)
        {
            return commonCouponPayment.DoRefund(out msg);
        }

        /// <summary>
        /// In scan-and-consume mode with at least one coupon already used, unselecting is ignored
        /// and the coupons are kept. Otherwise the coupon state is cleared on both sides, the
        /// payment list and current coupon, then the view list and current coupon, before the base
        /// unselect runs.
        /// </summary>
        public override IViewCommand UnselectCommand => new ActionCommand(T =>
        {
            if (commonCouponPayment.UseScanAndConsumeMode && commonCouponPayment.UsedCoupons != null && commonCouponPayment.UsedCoupons.Any())
                return;
            #region 清空相关页面的数据
            if (commonCouponPayment.UsedCoupons != null)
                commonCouponPayment.UsedCoupons.Clear();
            commonCouponPayment.CurrentCoupon = null;
            CurrentCoupon = null;
            if (UsedCoupons != null)
                UsedCoupons.Clear();
            #endregion
            ViewCommandExecutor.RunCommand(base.UnselectCommand, T);
        });


        /// <summary>
        /// View-side counterpart of commonCouponPayment.UsedCoupons: ConfirmCommand adds to both
        /// lists and RemoveCouponItem removes from both by coupon code. It stays null until the
        /// first confirmation, which is why callers check for null.
        /// </summary>
        ObservableCollection<CommonCouponItemViewModel> usedCoupons;
        public ObservableCollection<CommonCouponItemViewModel> UsedCoupons
        {
            get { return usedCoupons; }
            set { usedCoupons = value; this.NotifyPropertyChanged(T => T.UsedCoupons); }
        }

        /// <summary>
        /// Set to true by ShowUsedCouponsCommand and back to false when a coupon is removed.
        /// </summary>
        bool isShowUsedCoupons = false;
        public bool IsShowUsedCoupons
        {
            get { return isShowUsedCoupons; }
            set { isShowUsedCoupons = value; this.NotifyPropertyChanged(T => this.IsShowUsedCoupons); }
        }

        public IViewCommand ShowUsedCouponsCommand => new ActionCommand(obj =>
                                                                        {
                                                                            IsShowUsedCoupons = true;
                                                                        });

        /// <summary>
        /// PayAmount is the context's payable amount minus what Context.GetPaidAmount reports for
        /// this payment; for example 100 and 30 give 70, which also becomes RequestPayAmount. The
        /// coupon count text is only updated while the payment's list exists.
        /// </summary>
        protected override void UpdatePaymentContext()
        {
            this.BookAmount = commonCouponPayment.BookAmount;
            this.PayAmount = Context.PayableAmount - Context.GetPaidAmount(commonCouponPayment);
            this.RequestPayAmount = this.PayAmount;
            this.DetailContent = AppConvert.ToMoney(this.BookAmount);
            if (commonCouponPayment.UsedCoupons != null)
                this.PaymentDetailContent = string.Format(LocalizeExtensions.Localize("共 {0} 张"), commonCouponPayment.UsedCoupons.Count);
        }

        #region 更新多个团购券删除, 调整为移除团购券
        /// <summary>
        /// Assigned as RemoveAction on every coupon item that ConfirmCommand adds. It does nothing
        /// in scan-and-consume mode, with an empty list or with an empty code. It removes the first
        /// match by code from both lists and hides the used-coupon list. If coupons remain, the
        /// amount is recomputed through ConfirmPayAmountCommand; otherwise the payment is
        /// unselected.
        /// </summary>
        protected internal void RemoveCouponItem(string couponCode)
        {
            if (!commonCouponPayment.UseScanAndConsumeMode && UsedCoupons != null && UsedCoupons.Any() && !string.IsNullOrEmpty(couponCode))
            {
                var currentCoupon = UsedCoupons.FirstOrDefault(T => T.CouponCode == couponCode);
                if (currentCoupon != null)
                {
                    UsedCoupons.Remove(currentCoupon);
                    IsShowUsedCoupons = false;
                    var item = commonCouponPayment.UsedCoupons?.FirstOrDefault(T => T.CouponCode == couponCode);
                    if (item != null)
                        commonCouponPayment.UsedCoupons.Remove(item);
                    if (UsedCoupons.Count > 0)
                    {
                        ViewCommandExecutor.RunCommand(ConfirmPayAmountCommand);
                    }
                    else
                    {
                        // Uses the base unselect directly, so the override's scan-mode check and
                        // clearing steps are skipped; the matching coupon has already been taken
                        // out of both lists above.
                        ViewCommandExecutor.RunCommand(base.UnselectCommand);
                    }
                }
            }
            
        }
        #endregion

        /// <summary>
        /// Callback passed to commonCouponPayment.DoPay; each progress step's message is shown in a
        /// centered message box.
        /// </summary>
        void ShowProgressStep(ProgressStep step)
        {
            string title = step.MessageSource;
            AppMessageBox.Show(step.Message, FormStartPosition.CenterScreen);
           
        }

        /// <summary>
        /// The coupon returned by the last successful search, waiting for ConfirmCommand. The
        /// setter also raises IsShowCouponItemDetail because that value is derived from this one.
        /// </summary>
        CommonCouponItemViewModel currentCoupon;
        public CommonCouponItemViewModel CurrentCoupon
        {
            get => currentCoupon;
            set
            {
                currentCoupon = value;
                this.NotifyPropertyChanged(T => this.CurrentCoupon);
                this.NotifyPropertyChanged(T => this.IsShowCouponItemDetail);
            }
        }

        /// <summary>
        /// The detail panel is shown only when the current coupon has a non-empty name.
        /// </summary>
        public bool IsShowCouponItemDetail => CurrentCoupon != null && !string.IsNullOrEmpty(CurrentCoupon.CouponName);

        /// <summary>
        /// Starts visible. A successful search hides the keypad and ClearInputCommand shows it
        /// again.
        /// </summary>
        private bool _isShowKeyboard = true;
        public bool IsShowKeyboard
        {
            get => _isShowKeyboard;
            set
            {
                _isShowKeyboard = value;
                this.NotifyPropertyChanged(o => o.IsShowKeyboard);
            }
        }

        public KeyboardViewModel KeyboardViewModel { get; set; }

        public List<KeyItemViewModel> KeyItemViewModels { get; set; }

        /// <summary>
        /// Called from the constructor: it creates the keyboard view model first and then builds
        /// the key list.
        /// </summary>
        public void InitKeyborad()
        {
            KeyboardViewModel = new KeyboardViewModel();
            InitKeyboard();
        }

        /// <summary>
        /// Each call replaces the key list. In Windows Forms the values 48 to 57 are Keys.D0 to
        /// Keys.D9, which are also the character codes of '0' to '9', so the label is i - 48; for
        /// example 53 parses to D5 and is labelled "5". Backspace and decimal point are appended
        /// after the digits, giving twelve keys when every digit parses.
        /// </summary>
        public void InitKeyboard()
        {
            KeyItemViewModels = new List<KeyItemViewModel>();

            for (int i = 48; i <= 57; i++)
            {
                Keys key;
                if (EnumExtensions.TryEnumPrase(i.ToString(), out key))
                {
                    KeyItemViewModels.Add(new KeyItemViewModel(key, (i - 48).ToString(), false, true));
                }
            }
            KeyItemViewModels.Add(new KeyItemViewModel(Keys.Back, "  ", false,true));
            KeyItemViewModels.Add(new KeyItemViewModel(Keys.Decimal, ".", false, true));

        }

        /// <summary>
        /// The command parameter is a key label. The first key whose KeyText equals it has its own
        /// SendKeyCommand run, so "7" presses D7. Unknown or empty labels and a non-string
        /// parameter are ignored.
        /// </summary>
        public IViewCommand SendKeyCommand => new ActionCommand(obj =>
        {
            if (KeyItemViewModels == null)
                return;
            string key = obj as string;
            if (!string.IsNullOrEmpty(key))
            {
                var currentKeyItem = KeyItemViewModels.FirstOrDefault(T => T.KeyText == key);
                if (currentKeyItem != null)
                    ViewCommandExecutor.RunCommand(currentKeyItem.SendKeyCommand, null);
            }
        });

        /// <summary>
        /// Looks up backspace by its Keys value rather than its label, because the label of that
        /// key is blank.
        /// </summary>
        public IViewCommand DeleteCommand => new ActionCommand(obj =>
        {
            if (KeyItemViewModels == null)
                return;
            var currentKeyItem = KeyItemViewModels.FirstOrDefault(T => T.Key == Keys.Back);
            if (currentKeyItem != null)
                ViewCommandExecutor.RunCommand(currentKeyItem.SendKeyCommand, null);
        });

        /// <summary>
        /// When no coupon has been confirmed, this payment is unselected before the page closes.
        /// The page always goes back one step, and coupons that are already confirmed are kept.
        /// </summary>
        public IViewCommand CancelCommand => new ActionCommand(obj =>
                                                               {
                                                                   if (UsedCoupons == null || UsedCoupons.Count == 0)
                                                                   {
                                                                       ViewCommandExecutor.RunCommand(UnselectCommand, null);
                                                                   }

                                                                    ViewLocator.Back(1);
                                                               });

        /// <summary>
        /// Searches for the entered code and hides the keypad whenever a coupon is current once the
        /// search finishes.
        /// </summary>
        public IViewCommand KeyboardConfirmCommand => new ActionCommand(obj =>
                                                                     {
                                                                         ViewCommandExecutor.RunCommand(SearchCommand, null);
                                                                         if (CurrentCoupon != null)
                                                                             IsShowKeyboard = false;
                                                                     });

        /// <summary>
        /// Bound to the code entry box. SearchCoupon overwrites it when a different code is scanned
        /// in.
        /// </summary>
        string inputCode;
        public string InputCode
        {
            get => inputCode;
            set
            {
                inputCode = value;
                this.NotifyPropertyChanged(T => this.InputCode);
            }
        }

        #region 代金券换获


        /// <summary>
        /// Static, so the guard is shared by every instance: while one search is running, any
        /// further SearchCommand call from any coupon view model returns at once. The flag is set
        /// inside the lock and cleared in the finally block.
        /// </summary>
        static object syncState = new object();
        static bool searching = false;

        public IViewCommand SearchCommand => new ActionCommand(obj =>
                                                               {
                                                                   lock (syncState)
                                                                   {
                                                                       if (searching)
                                                                           return;
                                                                       else
                                                                           searching = true;
                                                                   }
                                                                   try
                                                                   {
                                                                       // An empty code shows a prompt and returns; the
                                                                       // finally block still clears the flag.
                                                                       if (string.IsNullOrEmpty(InputCode))
                                                                       {
                                                                           AppMessageBox.Show(LocalizeExtensions.Localize("请输入券码！"), FormStartPosition.CenterScreen);
                                                                           return;
                                                                       }
                                                                       SearchCoupon(this.InputCode);
                                                                   }
                                                                   finally
                                                                   {
                                                                       searching = false;
                                                                   }

                                                                   return;
                                                               });


        /// <summary>
        /// Can also be called directly with a scanned code. SetScanCode on the payment decides
        /// whether the code is accepted and supplies the message shown on failure. On success, the
        /// last queried item is wrapped as CurrentCoupon and the keypad is hidden. If no item comes
        /// back, the previous CurrentCoupon stays in place.
        /// </summary>
        public void SearchCoupon(string scanCode)
        {
            if (scanCode != this.InputCode)
                InputCode = scanCode;

            var msg = string.Empty;
            if (!commonCouponPayment.SetScanCode(scanCode, out msg))
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                return;
            }
            var item = commonCouponPayment.GetLastQueryCouponItem();
            if (item != null)
            {
                CurrentCoupon = new CommonCouponItemViewModel(item);
                IsShowKeyboard = false;
            }
        }


        /// <summary>
        /// 校验商品是否在使用范围之内
        /// </summary>
        /// <param name="commonCouponItem"></param>
        /// <returns></returns>  
        public bool CouponProductValiate(CommonCouponItem commonCouponItem)
        {
            // Returns false for a null coupon or a context that is not a PaymentCaculateContext.
            // Only coupon type 101 is checked further, and every other type returns true.
            if (commonCouponItem == null)
                return false;
            var tContext = Context as PeltaLin.Domain.Objects.PaymentCaculateContext;
            if (tContext == null)
                return false;
            if (commonCouponItem.couponType == 101)
            {
                //此时支付的是菜品券；
                var sb = new System.Text.StringBuilder();
                // A type 101 coupon without a package product list, or an empty cart, fails
                // without showing a message.
                if (commonCouponItem.packageProductList == null || !commonCouponItem.packageProductList.Any())
                {
                    return false;
                }

                var shoppingCartTicketItems = tContext.GetPaymentV_TicketItems();
                if(shoppingCartTicketItems == null || !shoppingCartTicketItems.Any())
                    return false;

                // Cart items are grouped by name, and every group with no package product of the
                // same goodName adds one line to the message. For example, a cart holding Tea and
                // Rice against a package that lists only Tea produces one line for Rice. Package
                // products missing from the cart are not checked.
                var itemGroups = shoppingCartTicketItems.GroupBy(T => T.Name);
                foreach (var itemGroup in itemGroups)
                {
                    var currentProduct =
                        commonCouponItem.packageProductList.FirstOrDefault(T => T.goodName == itemGroup.Key);
                    if (currentProduct == null)
                    {
                        //购物车里的商品 在券使用的商品列表中找不到
                        sb.AppendLine(string.Format(LocalizeExtensions.Localize("{0}不在【{1}】的可使用商品范围之内，请检查订单商品！"), itemGroup.Key, commonCouponItem.couponName));
                    }
                }

                var msg = sb?.ToString();
                // Any collected line means failure: all lines are shown together in one box and
                // false is returned.
                if (!string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 校验商品数量,金额是否与券匹配
        /// </summary>
        /// <param name="commonCouponItem"></param>
        /// <returns></returns>  
        public bool CouponProductAmountValiate(CommonCouponItem commonCouponItem)
        {
            // Uses the same gating as CouponProductValiate: a null coupon or wrong context type
            // gives false, and only type 101 is checked.
            if (commonCouponItem == null)
                return false;
            var tContext = Context as PeltaLin.Domain.Objects.PaymentCaculateContext;
            if (tContext == null)
                return false;
            if (commonCouponItem.couponType == 101)
            {
                //此时支付的是菜品券；
                var sb = new System.Text.StringBuilder();
                if (commonCouponItem.packageProductList == null || !commonCouponItem.packageProductList.Any())
                {
                    return false;
                }

                var shoppingCartTicketItems = tContext.GetPaymentV_TicketItems();
                if(shoppingCartTicketItems == null || !shoppingCartTicketItems.Any())
                    return false;

                // Only cart groups that match a package product are compared here; groups without
                // a match are left to CouponProductValiate.
                var itemGroups = shoppingCartTicketItems.GroupBy(T => T.Name);
                foreach (var itemGroup in itemGroups)
                {
                    var currentProduct =
                        commonCouponItem.packageProductList.FirstOrDefault(T => T.goodName == itemGroup.Key);
                    if (currentProduct != null)
                    {
                        // The group's summed TotalOriginalMoney must exactly equal the package
                        // product's totalPrice times CurrentCoupon.Quantity. The quantity comes
                        // from the view model's current coupon, not from the argument, so
                        // CurrentCoupon must be set. For example, a price of 12 and a quantity of
                        // 2 allow only 24, and a cart total of 36 adds a line.
                        var totalAmout = itemGroup.Sum(T => T.TotalOriginalMoney);
                        var validAmout = currentProduct.totalPrice * CurrentCoupon.Quantity;
                        if (validAmout != totalAmout)
                        {
                            //商品的金额要等于 从购物车里为此商品总的数量，乘总零售价
                            sb.AppendLine(string.Format(LocalizeExtensions.Localize("{0}的总金额为{1}元，不等于【{2}】中{0}的总金额{3}元，请检查{0}的下单份数！"), itemGroup.Key, totalAmout, commonCouponItem.couponName, validAmout));
                        }
                    }
                }

                var msg = sb?.ToString();
                if (!string.IsNullOrEmpty(msg))
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return false;
                }
            }

            return true;
        }
        
        #endregion

        /// <summary>
        /// Resets the entry for a new search: the code and current coupon are cleared and the
        /// keypad is shown again.
        /// </summary>
        public IViewCommand ClearInputCommand => new ActionCommand(obj =>
        {
            //清除扫描信息展示信息，清除折扣码；
            InputCode = string.Empty;
            CurrentCoupon = null;
            IsShowKeyboard = true;


        });

        /// <summary>
        /// Without a current coupon a message is shown and the page stays open. Otherwise both
        /// coupon lists are created if needed, the coupon is merged in by code, the amount is
        /// recalculated, and the page closes whether or not that recalculation succeeded.
        /// </summary>
        public IViewCommand ConfirmCommand => new ActionCommand(obj =>
                                                                {
                                                                    if (CurrentCoupon == null)
                                                                    {
                                                                        AppMessageBox.Show(LocalizeExtensions.Localize("暂无可用券，请确认！"), FormStartPosition.CenterScreen);
                                                                        
                                                                    }
                                                                    else
                                                                    {
                                                                        if (this.UsedCoupons == null)
                                                                            this.UsedCoupons = new ObservableCollection<CommonCouponItemViewModel>();
                                                                        if (this.commonCouponPayment.UsedCoupons == null)
                                                                            this.commonCouponPayment.UsedCoupons = new List<CommonCoupon>();

                                                                        if (CurrentCoupon != null)
                                                                        {
                                                                            var coupon = this.CurrentCoupon;
                                                                            var exists = this.UsedCoupons?.FirstOrDefault(T => T.CouponCode == coupon.CouponCode);
                                                                            // A code that is already confirmed only has its
                                                                            // quantity replaced on both sides, so scanning the
                                                                            // same code twice never adds a second entry. The
                                                                            // payment's current coupon points at the existing
                                                                            // entry and is null if the payment list holds no
                                                                            // match.
                                                                            if (exists != null)
                                                                            {
                                                                                exists.Quantity = coupon.Quantity;
                                                                                var exists1 = this.commonCouponPayment.UsedCoupons?.FirstOrDefault(T => T.CouponCode == coupon.CouponCode);
                                                                                if (exists1 != null)
                                                                                    exists1.Quantity = coupon.Quantity;
                                                                                commonCouponPayment.CurrentCoupon = exists1;
                                                                            }
                                                                            else
                                                                            {

                                                                                // A new code is turned into a CommonCoupon built
                                                                                // from the looked-up item plus the payment's method
                                                                                // code. It becomes the payment's current coupon and
                                                                                // is added to both lists, and its view model is
                                                                                // given RemoveCouponItem so it can remove itself
                                                                                // later.
                                                                                var coupCoupon = new CommonCoupon()
                                                                                {
                                                                                    CouponCode = coupon.CouponItem.couponCode,
                                                                                    CouponType = coupon.CouponItem.couponType,
                                                                                    PaymethodCode = commonCouponPayment.GetPaymentCode(),
                                                                                    Quantity = coupon.Quantity,
                                                                                    CouponOrderNo = coupon.CouponItem.couponOrderNo,
                                                                                    DealValue = coupon.CouponItem.dealValue,
                                                                                    CommonCouponItem = coupon.CouponItem
                                                                                };
                                                                                commonCouponPayment.CurrentCoupon = coupCoupon;
                                                                                commonCouponPayment.UsedCoupons.Add(coupCoupon);
                                                                                coupon.RemoveAction = RemoveCouponItem;
                                                                                UsedCoupons.Add(coupon);
                                                                            }
                                                                            ViewCommandExecutor.RunCommand(ConfirmPayAmountCommand, null);
                                                                        }
                                                                        ViewLocator.Back(1);                                                                      
                                                                    }
                                                                });

        /// <summary>
        /// Closing the page behaves exactly like cancelling.
        /// </summary>
        public IViewCommand CloseCommand => CancelCommand;


        /// <summary>
        /// If this view model is already among the page's selected payments, the dialog simply
        /// reopens. Otherwise the context must first accept the payment through OnPaymentSelected;
        /// a refusal shows its message and stops. Amounts and the page are then refreshed before
        /// the dialog opens.
        /// </summary>
        public override IViewCommand SelectCommand => new ActionCommand(obj =>
        {
            if (PaymentPageViewModel.SelectedPayments != null && PaymentPageViewModel.SelectedPayments.Contains(this))
            {
                ViewLocatorFactory.GetViewLocator().GoWithWindow(new CommonCouponPaymentPage(this)).ShowDialogEx();
            }
            else
            {
                var msg = string.Empty;
                if (Context.OnPaymentSelected(Payment, out msg) == false)
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return;
                }

                UpdatePaymentContext();

                PaymentPageViewModel.RefreshOrderDiscountAndPayments();

                ViewLocatorFactory.GetViewLocator().GoWithWindow(new CommonCouponPaymentPage(this)).ShowDialogEx();
            }
        });


        /// <summary>
        /// ValiateCoupon checks the used coupons and supplies the discount amount used as the cap
        /// below. Failure shows its message and stops without changing any amounts.
        /// </summary>
        public override IViewCommand ConfirmPayAmountCommand => new ActionCommand(obj =>
        {
            var msg = string.Empty;
            decimal discountAmount = 0M;
            decimal discountRate = 0M;
            if (!this.commonCouponPayment.ValiateCoupon(out msg, out discountRate, out discountAmount))
            {
                AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                return;
            }
            else
            {
                // The requested amount is the smaller of the payable amount and the coupon
                // discount amount: payable 80 with a coupon worth 50 requests 50, and payable 30
                // requests 30. With no used coupons the payment is unselected instead.
                if (commonCouponPayment.UsedCoupons != null && commonCouponPayment.UsedCoupons.Any())
                {//计算此次支付实际支付的金额，不能超过优惠券的金额值
                    var discountMaxValue = discountAmount;
                    if (Context.PayableAmount > discountMaxValue)
                        Context.RequestPayAmount = discountMaxValue;
                    else
                        Context.RequestPayAmount = Context.PayableAmount;
                }
                else
                {
                    ViewCommandExecutor.RunCommand(UnselectCommand);
                    return;
                }

                // Payment.Caculate and then Context.OnSelectedPaymentsChanged must both succeed.
                // Either failure shows its message and stops before this view model is added to
                // the selected payments.
                var result = Payment.Caculate(Context, out msg);
                if (result == false)
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return;
                }
                else if (Context.OnSelectedPaymentsChanged(Payment, out msg) == false)
                {
                    AppMessageBox.Show(msg, FormStartPosition.CenterScreen);
                    return;
                }

                HasOpreate = false;

                UpdatePaymentContext();
                if (PaymentPageViewModel.SelectedPayments == null)
                {
                    PaymentPageViewModel.SelectedPayments = new ObservableCollection<PaymentViewModel>();
                }

                // Only in one specific application edition: when any used coupon is of type 101,
                // every other selected payment is unselected so that this coupon payment stands
                // alone.
                if (PosClientContext.ApplicationEdition == "PC_POS_Special_EVTANOR")
                {
                    if (this.UsedCoupons?.Any(T => T.CouponItem?.couponType == 101) == true)
                    {
                        for (int i = 0; i < PaymentPageViewModel.SelectedPayments.Count(); i++)
                        {
                            if (PaymentPageViewModel.SelectedPayments[i] != this)
                                ViewCommandExecutor.RunCommand(PaymentPageViewModel.SelectedPayments[i]
                                    .UnselectCommand);
                        }
                    }
                }

                // Brings the page's list in line with the context by dropping view models whose
                // payment the context no longer holds as selected, then adds this one if it is
                // missing.
                PaymentPageViewModel.SelectedPayments.RemoveAll(o => Context.SelectedPayments.Contains(o.Payment) == false);

                if (!PaymentPageViewModel.SelectedPayments.Contains(this))
                    PaymentPageViewModel.SelectedPayments.Add(this);

                PaymentPageViewModel.RefreshOrderDiscountAndPayments();
                PaymentPageViewModel.PaymentOpratePageData = PaymentPageViewModel;
            }
        });
    }

}
