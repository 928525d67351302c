using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerRecharge.Printer;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// Paying a balance recharge of the member card (held in no part; written from its subclass
    /// IntelligenceRechargePayViewModel and BasePayViewModel): the amount is taken through the payment module (a
    /// member recharge), the recharge request is built (checkRecharge) and sent (recharge: the member recharge on the
    /// server, CustomerManagerEx.Recharge; a prepaid card's balance or a shopping card top-up when their request is
    /// given), the receipt is printed when printing is on, the member is read again and the page closes (Close).
    /// </summary>
    public class CardRechargePayViewModel : BasePayViewModel
    {
        public CardRechargePayViewModel(CardRechargeItemViewModel item)
        {
            CardRechargeItemViewModel = item;
            Type = item.Type;
            RechargeName = item.Name;
            RechargeAmount = item.Amount;
            GiftAmount = item.GiftAmount ?? 0m;
        }

        public CardRechargeItemViewModel CardRechargeItemViewModel { get; private set; }

        /// <summary>The last recharge that went through (rechargeSuccessResult).</summary>
        public RechargeOnlineRequestModel LastRecharge { get; private set; }

        public override PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                if (_paymentModuleProxy == null)
                {
                    long uid = UIdGenerator.CreateNew();
                    var context = new RechargePayment(new RechargeOrder { OrderUid = uid, OrderSN = uid.ToString(), OrderAmount = RechargeAmount, CreateTime = DateTime.Now, Remark = Remark }, PaymentEntrance.Recharge)
                    {
                        Customer = RechargeViewController.Current.Customer
                    };
                    _paymentModuleProxy = PaymentModuleProxy.CreateInstance(context, PaymentEntrance.Recharge, NavigationWindowService?.CurrentWindow);
                }
                return _paymentModuleProxy;
            }
        }

        public override void Confirm()
        {
            var customer = RechargeViewController.Current.Customer;
            if ((customer?.UId ?? 0) == 0)
            {
                RechargeViewController.Current.MessageShow(LocalizeExtensions.Localize("请先选择会员!", "PeltaLin.CustomerModule"));
                return;
            }
            if (RechargeAmount <= 0)
            {
                RechargeViewController.Current.MessageShow(LocalizeExtensions.Localize("请输入充值金额", "PeltaLin.CustomerModule"));
                return;
            }
            decimal originalMoney = customer.Money;
            RechargeOrder order;
            if (!DoPay(RechargeAmount, out order))
            {
                return;
            }
            var payment = order?.Paymemts?.FirstOrDefault();
            var model = checkRecharge(RechargeAmount, payment?.PayMethodCode ?? 0, payment?.PayMethod);
            if (!recharge(model, false))
            {
                return;
            }
            if (IsPrint)
            {
                var guiderNames = string.Join(",", (SelectSaleGuiders ?? Enumerable.Empty<SaleGuider>()).Select(o => o.GuiderName));
                PrinterServices.RechargePrinter(RechargeViewController.Current.Customer ?? customer, model.rechargeMoney, model.giftMoney, originalMoney, model.payMethod, guiderNames, model, IsPrintQRCode);
            }
            RefreshCustomerAction?.Invoke();
            Close();
        }

        /// <summary>The recharge request of the member for the amount paid.</summary>
        internal virtual RechargeOnlineRequestModel checkRecharge(decimal rechargeMoney, int payMethodCode, string payMethod)
        {
            var requestModel = new RechargeOnlineRequestModel(SecurityContext.Account)
            {
                uid = UIdGenerator.CreateNew(),
                cashierUid = Cashier.Current.UId,
                code = "",
                customerUid = RechargeViewController.Current.Customer?.UId ?? 0,
                giftMoney = GiftAmount,
                payMethodCode = payMethodCode,
                payMethod = payMethod,
                rechargeMoney = rechargeMoney,
                datetime = DateTime.Now,
                chargeRuleUid = CardRechargeItemViewModel?.ChargeRule?.Uid,
                remark = Remark,
                rechargeChannelCode = 1,
                saleGuiderList = SelectSaleGuiders?.ToList(),
            };
            var giftPoint = CardRechargeItemViewModel?.GiftPoint;
            if (giftPoint > 0)
            {
                requestModel.giftPoint = giftPoint.Value;
            }
            return requestModel;
        }

        /// <summary>
        /// Sends the recharge; a third-party payment has recharged the member already. A prepaid card's balance moves
        /// to the member (prepaidCardModel) and a shopping card is topped up (rechargeToShoppingCardRequestModel) when
        /// given. A refusal is shown and false returned.
        /// </summary>
        internal virtual bool recharge(RechargeOnlineRequestModel rechargeOnlineRequestModel, bool ThirdPay,
            PeltaLin.Domain.Objects.TransferCardBalanceToCustomerRequestModel prepaidCardModel = null, RechargeToShoppingCardRequestModel rechargeToShoppingCardRequestModel = null)
        {
            string msg = string.Empty;
            bool success;
            try
            {
                if (prepaidCardModel != null)
                {
                    success = InstanceFactory.Current.GetInstance<ICustomerServices>().TransferCardBalanceToCustomer(prepaidCardModel, out msg);
                }
                else if (rechargeToShoppingCardRequestModel != null)
                {
                    success = CustomerManagerEx.RechargeToShoppingCard(rechargeToShoppingCardRequestModel, out msg);
                }
                else
                {
                    success = ThirdPay || CustomerManagerEx.Recharge(rechargeOnlineRequestModel, out msg);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("会员充值出错", ex);
                msg = LocalizeExtensions.Localize("充值异常，请重试！");
                success = false;
            }
            if (!success)
            {
                RechargeViewController.Current.MessageShow(msg);
                return false;
            }
            rechargeSuccessResult(rechargeOnlineRequestModel);
            UpLoadAbnormalRechargeInfo(rechargeOnlineRequestModel.rechargeMoney);
            return true;
        }

        /// <summary>Keeps the recharge that went through and adds it to the member shown.</summary>
        protected void rechargeSuccessResult(RechargeOnlineRequestModel rechargeOnlineRequestModel)
        {
            LastRecharge = rechargeOnlineRequestModel;
            var customer = RechargeViewController.Current.Customer;
            if (customer != null && customer.UId == rechargeOnlineRequestModel.customerUid)
            {
                customer.Money += rechargeOnlineRequestModel.rechargeMoney + rechargeOnlineRequestModel.giftMoney;
            }
        }

        /// <summary>
        /// Writes the cashier's recharge to the till's app log under CASHIER_ABNORMALRECHARGE (the log the till uploads),
        /// with the member, the amount and the cashier.
        /// </summary>
        protected void UpLoadAbnormalRechargeInfo(decimal rechargeMoney)
        {
            try
            {
                var customer = RechargeViewController.Current.Customer;
                ObjectsContainer.GetObject<IAppLogRepository>().AddInfo(EventId.CASHIER_ABNORMALRECHARGE,
                    string.Format("会员充值：会员{0}，金额{1}，收银员{2}", customer?.Number, rechargeMoney, Cashier.Current?.JobNumber));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("上报充值信息出错", ex);
            }
        }

        /// <summary>Closes the pay page as paid.</summary>
        internal virtual void Close()
        {
            if (NavigationWindowService?.CurrentWindow != null)
            {
                NavigationWindowService.CurrentWindow.DialogResult = true;
                NavigationWindowService.CurrentWindow.Close();
            }
        }
    }
}
