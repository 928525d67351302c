/*
 * Runs the purchase of a pass card for the current member. `PaymentModuleProxy` is created lazily
 * and holds a recharge order for the card price. `Confirm` checks the member, takes payment
 * through `DoPay`, builds the member's card record from the paid order, and buys it on the server.
 * On success it optionally prints, refreshes the member and closes the window as paid.
 */
using System;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.CustomerModule.CustomerRecharge.Printer;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.UIKit.Controls;
using PosTouch;

namespace PeltaLin.CustomerModule.CustomerRecharge.ViewModels
{
    /// <summary>
    /// Paying for a pass card the member buys (held in no part; written from PassProductRechargeItem, which opens it
    /// in RechargePayPage): the card's price is taken through the payment module (a pass card purchase), then the
    /// card is bought for the member on the server (CustomerPassProductManager.BuyPassProduct, with the first chosen
    /// guider) and its receipt printed when printing is on; the member is read again and the page closes as paid.
    /// </summary>
    public class PassProductRechargePayViewModel : BasePayViewModel
    {
        private readonly PassProduct passProduct;

        public PassProductRechargePayViewModel(PassProduct passProduct)
        {
            this.passProduct = passProduct;
            // Name and amount come from the card, so a null card throws here.
            Type = RechargeType.PassProduct;
            RechargeName = passProduct.Description;
            RechargeAmount = passProduct.Price;
        }

        public override PaymentModuleProxy PaymentModuleProxy
        {
            get
            {
                // Built once; later reads reuse the same proxy and order uid.
                if (_paymentModuleProxy == null)
                {
                    // One uid serves as both `OrderUid` and, as text, `OrderSN`.
                    long uid = UIdGenerator.CreateNew();
                    var context = new RechargePayment(new RechargeOrder { OrderUid = uid, OrderSN = uid.ToString(), OrderAmount = RechargeAmount, CreateTime = DateTime.Now }, PaymentEntrance.BuyPassProductPayment)
                    {
                        // The member is captured when the proxy is first read, not when `Confirm`
                        // runs.
                        Customer = RechargeViewController.Current.Customer
                    };
                    _paymentModuleProxy = PaymentModuleProxy.CreateInstance(context, PaymentEntrance.BuyPassProductPayment, NavigationWindowService?.CurrentWindow);
                }
                return _paymentModuleProxy;
            }
        }

        public override void Confirm()
        {
            var customer = RechargeViewController.Current.Customer;
            // A missing member or a member uid of 0 stops before any payment.
            if ((customer?.UId ?? 0) == 0)
            {
                RechargeViewController.Current.MessageShow(LocalizeExtensions.Localize("请先选择会员!", "PeltaLin.CustomerModule"));
                return;
            }
            RechargeOrder order;
            // The card is built only after `DoPay` returns true.
            if (!DoPay(RechargeAmount, out order))
            {
                return;
            }
            // Only the first payment's method is recorded on the card.
            var payment = order?.Paymemts?.FirstOrDefault();
            var guider = SelectSaleGuiders?.FirstOrDefault();
            var customerPassProduct = new CustomerPassProduct
            {
                Uid = order?.OrderUid ?? UIdGenerator.CreateNew(),
                CustomerUid = customer.UId,
                PassProductUid = passProduct.Uid,
                CashierUId = Cashier.Current?.UId ?? 0,
                BuyDate = DateTime.Now,
                AvailableTimes = passProduct.Times,
                BuyAvailableTimes = passProduct.Times,
                BuyPrice = RechargeAmount,
                PayMethod = payment?.PayMethod,
                PayMethodCode = payment?.PayMethodCode ?? 0,
            };
            string msg;
            // Only the first chosen guider is sent, or null when there is none.
            if (!CustomerPassProductManager.BuyPassProduct(SecurityContext.Account, customerPassProduct, guider?.GuiderUid, out msg))
            {
                LoggerFactory.GetLogger().ErrorAsync("购买次卡失败：" + msg);
                // An empty server message falls back to a generic text; the window stays open.
                RechargeViewController.Current.MessageShow(string.IsNullOrEmpty(msg) ? LocalizeExtensions.Localize("购买次卡失败", "PeltaLin.CustomerModule") : msg);
                return;
            }
            if (IsPrint)
            {
                PrinterServices.PrintBuyPassProduct(customerPassProduct, guider, RechargeAmount);
            }
            // Refreshes before closing, so the caller sees the member's new card.
            RefreshCustomerAction?.Invoke();
            if (NavigationWindowService?.CurrentWindow != null)
            {
                NavigationWindowService.CurrentWindow.DialogResult = true;
                NavigationWindowService.CurrentWindow.Close();
            }
        }
    }
}
