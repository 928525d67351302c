/*
 * View models for a customer's shopping cards, coupons and deposit items, each built around a
 * bindable selection state or command. Both commands read GlobalProperty.CURRENTCUSTOMER, and a
 * UId of 0 there blocks both actions. Selecting a coupon loads it by Uid, validates its code
 * through the coupon service and checks usage limits behind a waiting dialog. Only on success is
 * it added to GlobalProperty.CURRENTTICKET.Coupons, and the shopping cart's main form is then
 * refreshed. Deselecting removes it from that list again. A deposit item's command raises a
 * take-deposit customer request event and calls the owner's refresh callback when the request
 * reports success.
 */
using PeltaLin.Core;
using PeltaLin;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Forms;

namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// Customer端，购物卡的ViewModel实现
    /// </summary>
    public class ShoppingCardViewModel : BaseWinFormViewModel<ShoppingCardViewModel>
    {
        public long UId { get; set; }
        public string Name { get; set; }
        public decimal Balance { get; set; }
        public string BalanceInfo
        {
            get
            {
                // Recomputed on every read: Balance is passed through AppConvert.ToMoney and
                // placed into the localized balance template.
                return string.Format(LocalizeExtensions.Localize("余额：{0}"), AppConvert.ToMoney(Balance));
            }
        }

        public DateTime PurchaseDateTime { get; set; }
        public DateTime? StartUseDateTime { get; set; }
        public DateTime? ExpireDateTime { get; set; }
        public long Flag { get; set; }
        public long ShoppingCardRuleUid { get; set; }
        public long ShoppingCardRuleUserUid { get; set; }

        public bool isSelect = false;
        /// <summary>
        /// Setting this raises a change notification, so views must set the property rather than
        /// the backing field to stay in sync.
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(t => t.IsSelect);
            }
        }
       
        public IViewCommand SelectCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                });
            }
        }
    }

    /// <summary>
    /// Customer端，优惠券的ViewModel实现
    /// </summary>
    public class CouponViewModel : BaseWinFormViewModel<CouponViewModel>
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public long CouponUId { get; set; }
        public DateTime? BeginTime { get; set; }
        public DateTime? EndTime { get; set; }
        public bool isSelect = false;
        /// <summary>
        /// Write through this property, not the backing field, so bound views receive the change
        /// notification.
        /// </summary>
        public bool IsSelect
        {
            get { return isSelect; }
            set
            {
                isSelect = value;
                NotifyPropertyChanged(t => t.IsSelect);
            }
        }
        /// <summary>
        /// Each read builds a new command instance. Running it toggles this coupon's selection and
        /// keeps the current ticket's coupon list in step with it.
        /// </summary>
        public IViewCommand SelectCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    // A customer UId of 0 means no member is chosen, so the toggle is left
                    // unchanged.
                    if (GlobalProperty.CURRENTCUSTOMER.UId == 0)
                    {
                        AppMessageBox.Show(LocalizeExtensions.Localize("请选中会员后再选择优惠券"), FormStartPosition.CenterScreen);
                    }
                    else
                    {
                        // The flag is flipped first and the branch below acts on its new value. A
                        // failed validation flips it back.
                        IsSelect = !IsSelect;
                        if (IsSelect)
                        {
                            List<PromotionCoupon> coupons = new List<PromotionCoupon>();
                            // Only a copy of the ticket's coupons is made, so the usage-limit
                            // check can include the candidate without touching the ticket.
                            coupons.AddRange(GlobalProperty.CURRENTTICKET.Coupons);

                            PromotionCoupon coupon = new PromotionCoupon();
                            // Lock shows a waiting dialog while the lambda runs and yields its
                            // result. True means the coupon is rejected, false means it may be
                            // applied.
                            if (PosTouch.WaitingWorkerThread.Lock(LocalizeExtensions.Localize("优惠券验证"), LocalizeExtensions.Localize("正在验证优惠券信息!"), () =>
                            {
                                try
                                {
                                    ICouponRepository couponRepository = ObjectsContainer.GetObject<ICouponRepository>();
                                    coupon = couponRepository.GetPromotionCouponByUid(CouponUId);

                                    // No stored coupon for CouponUId counts as a rejection.
                                    if (coupon == null)
                                        return true;

                                    // The record is looked up by Uid, so the code held by this
                                    // view model is copied onto it before validation and matching.
                                    coupon.Code = Code;

                                    ICouponServices service = ObjectsContainer.GetObject<ICouponServices>();
                                    // Only this coupon's code is validated, but the service may
                                    // return several results, which are all walked below.
                                    var validateResults = service.BatchValidate(new List<string>() { Code });
                                    if (validateResults != null && validateResults.Count() > 0)
                                    {
                                        //叠加已用张数
                                        foreach (var item in validateResults)
                                        {
                                            // Used counts from matching results are added on. For
                                            // example, a stored count of 1 plus a result reporting
                                            // 2 gives 3, which then feeds the usage-limit check.
                                            if (item.sdkPromotionCoupon != null && item.sdkPromotionCoupon.Uid == coupon.Uid)
                                                coupon.customerAlreadyUsedCodeCount += item.sdkPromotionCoupon.customerAlreadyUsedCodeCount;
                                            // The first result that cannot be used ends validation
                                            // with its own message, or a generic one when the
                                            // message is empty. Counts from earlier results have
                                            // already been added by then.
                                            if (item.canUse == 0)
                                            {
                                                AppMessageBox.Show(string.IsNullOrEmpty(item.validateErrorMsg) ? LocalizeExtensions.Localize("您选择的优惠券不可使用！") : item.validateErrorMsg, FormStartPosition.CenterScreen);
                                                return true;
                                            }
                                        }
                                    }

                                    // The candidate joins the copied list, so the limit check sees
                                    // the existing ticket coupons plus this one.
                                    coupons.Add(coupon);
                                    string failureMsg = "";
                                    // On failure, the service supplies the text shown to the user.
                                    if (!service.CheckCouponUsageLimitTimes(coupons, out failureMsg))
                                    {
                                        AppMessageBox.Show(failureMsg, FormStartPosition.CenterScreen);
                                        return true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Any failure during lookup or validation is logged
                                    // asynchronously and treated as a rejection with the generic
                                    // message.
                                    LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                                    AppMessageBox.Show(LocalizeExtensions.Localize("您选择的优惠券不可使用！"), FormStartPosition.CenterScreen);
                                    return true;
                                }

                                return false;
                            }))
                            {
                                // A rejected coupon is shown as unselected again.
                                IsSelect = false;
                            }
                            else
                            {
                                // This is the only place a coupon is added to the ticket, and it
                                // happens only after every check above passed.
                                GlobalProperty.CURRENTTICKET.Coupons.Add(coupon);
                                // The customer and discount display is redrawn only when the
                                // shopping cart page is hosted in the main form.
                                if (PosTouch.Views.Pages.ShoppingcartPage.Current.CurrentForm is frmMain)
                                {
                                    PosTouch.Views.Pages.ShoppingcartPage.frm?.refreshCustomer(true, false, true);
                                }
                                else if (PosTouch.Views.Pages.ShoppingcartPage.Current?.CurrentForm is frmMain)
                                {
                                    (PosTouch.Views.Pages.ShoppingcartPage.Current.CurrentForm as frmMain).refreshCustomer(true, true);
                                }
                            }
                        }
                        else
                        {
                            // Deselection removes the first ticket coupon with the same code. If
                            // none is found, the ticket and display stay as they are.
                            PromotionCoupon coupon = GlobalProperty.CURRENTTICKET?.Coupons?.FirstOrDefault(t => t.Code == Code);
                            if (coupon != null)
                            {
                                GlobalProperty.CURRENTTICKET.Coupons.Remove(coupon);
                                // The main form's customer display is refreshed after removal, the
                                // same way as after adding.
                                if (PosTouch.Views.Pages.ShoppingcartPage.Current.CurrentForm is frmMain)
                                {
                                    PosTouch.Views.Pages.ShoppingcartPage.frm?.refreshCustomer(true, false, true);
                                }
                                else if (PosTouch.Views.Pages.ShoppingcartPage.Current?.CurrentForm is frmMain)
                                {
                                    (PosTouch.Views.Pages.ShoppingcartPage.Current.CurrentForm as frmMain).refreshCustomer(true, true);
                                }
                            }
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// Customer端，储值卡的ViewModel实现
    /// </summary>
    public class DepositViewModel : BaseWinFormViewModel<DepositViewModel>
    {
        /// <summary>
        /// Passed unchanged into the take-deposit request raised by SelectCommand.
        /// </summary>
        public PeltaLin.Domain.Objects.CustomerProductDepositItem CustomerProductDepositItem { get; set; }
        public long Uid { get; set; }
        public long CustomerUid { get; set; }
        public PeltaLin.Domain.Objects.Customer Customer { get; set; }
        public long ProductUid { get; set; }
        private decimal quantity;
        /// <summary>
        /// Notifies bound views on each set, so a changed remaining quantity shows at once.
        /// </summary>
        public decimal Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                NotifyPropertyChanged(o => o.Quantity);
            }
        }
        public string Remark { get; set; }

        private string productName;
        public string ProductName
        {
            get { return productName; }
            set
            {
                productName = value;
                NotifyPropertyChanged(o => o.ProductName);
            }
        }

        /// <summary>
        /// 基本单位组Uid
        /// </summary>
        public long BaseProductUnitUid { get; set; }
        public string DepositStoreName { get; set; }


        public IViewCommand SelectCommand
        {
            get
            {
                return new PeltaLin.Core.ActionCommand((obj) =>
                {
                    // Taking a deposit requires a selected member, and the request is not raised
                    // without one.
                    if (GlobalProperty.CURRENTCUSTOMER.UId == 0)
                    {
                        AppMessageBox.Show(LocalizeExtensions.Localize("请选中会员后再选择取件"), FormStartPosition.CenterScreen);
                        return;
                    }

                    // The request carries this item's customer and deposit item, with TakeDeposit
                    // as the operation type.
                    RequestCustomerArgs args = new RequestCustomerArgs();
                    args.Customer = this.Customer;
                    args.SelectorStyle = CustomerOperationType.TakeDeposit;
                    args.CustomerProductDepositItem = this.CustomerProductDepositItem;
                    new RequestCustomerEvent().RaiseEvent(args);

                    // Success is read back from the same args object after the event has been
                    // raised.
                    if (args.IsSuccess)
                        RefreshAction?.Invoke();
                });
            }
        }

        /// <summary>
        /// Set by the owner of this view model. When it is null, a successful take causes no
        /// refresh.
        /// </summary>
        public Action RefreshAction;
    }
}
