/*
 * Holds the data for one recharge ticket and exposes each value under one or more template field
 * names through TemplateField and TemplateList attributes. SetTemplate fills the customer, the
 * amounts, the payment method and the optional online request and delayed-effect log. Gift items,
 * shopping cards and the QR code settings are set directly. Money values are formatted as strings
 * through FormatMoney. Delayed-effect figures come both from DelayEffectiveLog, for this recharge,
 * and from the customer's unexecuted delayed logs, for the overall balance.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.CustomerModule.CustomerRecharge.Printer
{
    internal class RechargeTicketTemplate : BaseTemp
    {
        /// <summary>
        /// A negative rechargePrice marks a refund: Action shows 退款 and FormatMoney prints a
        /// leading minus.
        /// </summary>
        private decimal rechargePrice;
        private decimal giftMoney;
        private decimal originalMoney;

        /// <summary>
        /// refundType defaults to 1, which the ticket reader treats as a normal recharge. Any other
        /// value prints the refund line. delayEffectiveLog may stay null when nothing is delayed.
        /// </summary>
        internal void SetTemplate(Customer customer, decimal price, decimal gift, decimal originalMoney, string payMethod, string guiderName = "", RechargeOnlineRequestModel rechargeOnlineRequestModel=null,int refundType=1,RechargeDelayEffectiveLog delayEffectiveLog = null)
        {
            this.Customer = customer;
            this.rechargePrice = price;
            this.giftMoney = gift;
            this.originalMoney = originalMoney;
            this.PayMethod = payMethod;
            this.GuiderName = guiderName;
            this.RechargeOnlineRequestModel = rechargeOnlineRequestModel;
            this.RefundType = refundType;
            this.DelayEffectiveLog = delayEffectiveLog;
        }

        [TemplateField("门店")]
        [TemplateField("店名")]
        public string Company => SecurityContext.Account.Company;

        [TemplateField("店址")]
        public string Address => SecurityContext.Account.Address;

        [TemplateField("联系电话")]
        public string Tel => SecurityContext.Account.Tel;

        /// <summary>
        /// A price below zero reads 退款. Zero or a positive price reads 充值.
        /// </summary>
        [TemplateField("操作类型")]
        [TemplateField("票据名称")]
        public string Action => rechargePrice < 0 ? "退款".Localize() : "充值".Localize();

        [TemplateField("收银员")]
        public string CashierInfo => Cashier != null ? Cashier.JobNumber : "";

        [TemplateField("收银员姓名")]
        public string CashierName => Cashier != null ? Cashier.Name : "";

        [TemplateField("导购员")]
        public string GuiderName { get; set; }

        /// <summary>
        /// Built from the current time at each read, down to milliseconds (17 digits), so two reads
        /// can give different numbers.
        /// </summary>
        [TemplateField("编号")]
        public string ReceiptNumber => DateTime.Now.ToString("yyyyMMddHHmmssfff");

        /// <summary>
        /// Uses the request's datetime unless the request is null or the datetime is default, in
        /// which case it uses the current time.
        /// </summary>
        [TemplateField("时间")]
        [TemplateField("充值时间")]
        public DateTime? RechargeTime => RechargeOnlineRequestModel != null && RechargeOnlineRequestModel.datetime != default ? RechargeOnlineRequestModel.datetime : DateTime.Now;

        [TemplateField("会员卡号")]
        [TemplateField("卡号")]
        public string CustomerNumber
        {
            // When the system setting equals "1", the card number is left out entirely. Otherwise,
            // when the user config 打印会员卡号 equals "1", the number is passed through
            // HideInfoHelper.HideSensitiveInfo.
            get
            {
                var systemSettingRepository = InstanceFactory.Current.GetInstance<ISystemSettingRepository>();
                var userConfigRepository = InstanceFactory.Current.GetInstance<IUserConfigRepository>();
                if (systemSettingRepository.GetValue(SystemSettingKey.当小票打印为空时不打印会员卡号) != "1")
                {
                    var cardNumber = this.Customer?.Number;
                    if (userConfigRepository.EqualsValue(UserConfigKeys.打印会员卡号, "1"))
                    {
                        //敏感信息处理
                        cardNumber = HideInfoHelper.HideSensitiveInfo(cardNumber);
                    }
                    return cardNumber;
                }
                return "";
            }
        }

        [TemplateField("会员姓名")]
        public string CustomerName => this.Customer?.Name;

        /// <summary>
        /// Principal plus gift, for example 100 + 20 gives "￥120".
        /// </summary>
        [TemplateField("充值金额")]

        public string RechargeTotalAmount => FormatMoney(rechargePrice + giftMoney);

        [TemplateField("充值本金")]

        public string RechargePrice => FormatMoney(rechargePrice);

        [TemplateField("赠送金额")]
        [TemplateField("充值赠送金额")]
        public string GiftMoney => FormatMoney(giftMoney);

        [TemplateField("充值前余额")]

        public string OriginalMoney => FormatMoney(originalMoney);
        /// <summary>
        /// Read from Customer.Money at print time, and 0 when there is no customer.
        /// </summary>
        [TemplateField("充值后余额")]
        [TemplateField("充值后金额")]
        public string AfterRechargeMoney => FormatMoney(this.Customer?.Money ?? 0);

        [TemplateField("支付方式")]
        [TemplateField("充值方式")]
        public string PayMethod { get; set; }

        [TemplateField("持有积分")]
        public decimal CustomerPoint => this.Customer?.Point ?? 0;

        [TemplateField("备注")]
        public string Remark => this.RechargeOnlineRequestModel?.remark;

        public int RefundType { get; set; }

        public RechargeOnlineRequestModel RechargeOnlineRequestModel { get; set; }
        /// <summary>
        /// 延迟生效充值日志
        /// </summary>
        public RechargeDelayEffectiveLog DelayEffectiveLog {  get; set; }

        /// <summary>
        /// 是否有待生效金额
        /// </summary>
        [TemplateField("有待生效金额")]
        public bool HasDelayEffectiveAmount => DelayEffectiveLog != null && (DelayEffectiveLog.delayRechargeMoney > 0 || DelayEffectiveLog.delayGiftMoney > 0);

        /// <summary>
        /// 待生效充值金额
        /// </summary>
        [TemplateField("待生效充值金额")]
        public string DelayRechargeMoney=> FormatMoney(DelayEffectiveLog?.delayRechargeMoney?? 0);

        /// <summary>
        /// 待生效赠送金额
        /// </summary>
        [TemplateField("待生效赠送金额")]
        public string DelayGiftMoney => FormatMoney(DelayEffectiveLog?.delayGiftMoney ?? 0);

        /// <summary>
        /// 待生效时间
        /// </summary>
        [TemplateField("待生效时间")]
        public DateTime? DelayRechargeTime => DelayEffectiveLog?.delayRechargeTime;
        /// <summary>
        /// 立即到账充值金额
        /// </summary>
        [TemplateField("立即到账充值金额")]
        public string ImmediateRechargeMoney => DelayEffectiveLog != null ? FormatMoney(rechargePrice- DelayEffectiveLog.delayRechargeMoney) : FormatMoney(rechargePrice);

        /// <summary>
        /// 立即到账赠送金额
        /// </summary>
        [TemplateField("立即到账赠送金额")]
        public string ImmediateGiftMoney => DelayEffectiveLog != null ? FormatMoney(giftMoney - DelayEffectiveLog.delayGiftMoney) : FormatMoney(giftMoney);

        /// <summary>
        /// Adds principal plus gift for each unexecuted delayed log whose status is 0. Any null in
        /// the chain gives 0. For example, logs of (50 + 10) and (30 + 0) give 90.
        /// </summary>
        private decimal CustomerDelayBalanceValue => this.Customer?.AttachedInfoResult?.unExecuteRechargeDelayEffectiveLogs?.Where(o => o.delayRechargeStatus == 0).Sum(o => o.delayRechargeMoney + o.delayGiftMoney) ?? 0;
        /// <summary>
        /// 会员待生效余额
        /// </summary>
        [TemplateField("会员待生效余额")]
        public string CustomerDelayBalance => FormatMoney(CustomerDelayBalanceValue);

        /// <summary>
        /// 会员可用余额
        /// <para>=会员余额-待生效余额</para>
        /// </summary>
        [TemplateField("会员可用余额")]
        public string CustomerAvailableBalance
        {
            // Subtracts the pending delayed total from the customer's balance: Money 200 with 90
            // pending gives "￥110". A negative result prints with a minus.
            get
            {
                var delayAmount = CustomerDelayBalanceValue;
                return FormatMoney((this.Customer?.Money ?? 0) - delayAmount);
            }

        }
        /// <summary>
        /// Set by the caller; the ticket reader's default text inserts this value without adding a
        /// newline.
        /// </summary>
        [TemplateField("赠送项目")]
        internal string GiftItems { get; set; }

        [TemplateField("充值项目")]
        internal string RechargeProject { get; set; }

        /// <summary>
        /// TemplateList names the list whose rows are RechargeGiftItemTemp items.
        /// </summary>
        [TemplateList("充值赠送项目明细")]
        internal List<RechargeGiftItemTemp> RechargeGiftItems { get; set; }

        [TemplateList("购物卡")]
        internal List<ShoppingCardTemp> ShoppingCards { get; set; }

        [TemplateField("打印开票二维码")]
        public bool IsPrintQRCode { get; set; }

        [TemplateField("开票二维码URL")]
        public string InvoiceQRCodeUrl { get; set; }

        internal override bool ClearTemplate()
        {
            return true;
        }

        internal override string GetDriveContext()
        {
            return "";
        }

        internal override string GetCurrentContext()
        {
            return "";
        }

        /// <summary>
        /// Puts the sign in front of the currency mark and rounds the absolute value to 2 places
        /// away from zero, dropping trailing zeros. So -12.345 gives "-￥12.35", 5.10 gives "￥5.1"
        /// and 0 gives "￥0".
        /// </summary>
        internal static string FormatMoney(decimal money)
        {
            return (money < 0 ? "-￥" : "￥") + Math.Round(Math.Abs(money), 2, MidpointRounding.AwayFromZero).ToString("0.##");
        }
    }

    /// <summary>
    /// One row of the 充值赠送项目明细 list; the quantity is kept as text.
    /// </summary>
    internal class RechargeGiftItemTemp
    {
        [TemplateField("项目名称")]
        public string Name { get; set; }
        [TemplateField("数量")]
        public string Quantity { get; set; }
    }

    /// <summary>
    /// One row of the 购物卡 list, filled into the repeated shopping card lines of the ticket reader's
    /// default text.
    /// </summary>
    internal class ShoppingCardTemp
    {
        [TemplateField("购物卡名称")]
        public string Name { get; set; }
        [TemplateField("购物卡余额")]
        public string Balance { get; set; }
        [TemplateField("生效日期")]
        public DateTime? StartUseDateTime { get; set; }
        [TemplateField("过期日期")]
        public DateTime? ExpireDateTime { get; set; }
    }
}
