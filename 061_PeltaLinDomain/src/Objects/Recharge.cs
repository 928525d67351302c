/*
 * Describes one customer recharge: money, gift money and points, payment method, cashier, guiders
 * and ticket link. The default constructor leaves state at 1. Building from a
 * RechargeOnlineRequestModel copies the request and ends with state 0. Gift money and points come
 * from the request, or from the stored gift items of the charge rule when giftType is 4.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class Recharge
    {
        private long id;
        public long Id
        {
            get { return id; }
            set { id = value; }
        }
        private long cashierUId;
        public long CashierUId
        {
            get { return cashierUId; }
            set { cashierUId = value; }
        }
        private long customerUId;
        public long CustomerUId
        {
            get { return customerUId; }
            set { customerUId = value; }
        }
        private decimal money;
        public decimal Money
        {
            get { return money; }
            set { money = value; }
        }
        private decimal giftMoney;
        public decimal GiftMoney
        {
            get { return giftMoney; }
            set { giftMoney = value; }
        }
        private decimal giftPoint;
        public decimal GiftPoint
        {
            get { return giftPoint; }
            set { giftPoint = value; }
        }
        private DateTime createtime;
        public DateTime Createtime
        {
            get { return createtime; }
            set { createtime = value; }
        }
        private string payMethod;
        public string PayMethod
        {
            get { return payMethod; }
            set { payMethod = value; }
        }
        private int payMethodCode;
        public int PayMethodCode
        {
            get { return payMethodCode; }
            set { payMethodCode = value; }
        }
        /// <summary>
        /// 一般选择充值类型时 Money就是实际充值的金额；
        /// 当所选择的充值类型是 SaleGiftCustomerCharge时这个字段才是有效的，且此客户是通过这张单据了解的APP
        /// </summary>
        public long ChargeRuleUid { get; set; }
        /// <summary>
        /// 导购员UId
        /// </summary>
        public long? GuiderUid { get; set; }

        public List<SaleGuider> saleGuiderList { get; set; }

        public int RechargeType { get; set; }

        public long? TicketUid { get; set; }

        public string remark;

        public int state { get; set; }

        public int refund { get; set; }
        public Recharge()
        {
            // Instances built without a request start at state 1. Compare the 0 set at the end of
            // the other constructor.
            this.state = 1;
        }

        public Recharge(RechargeOnlineRequestModel model, int? giftType = null)
        {
            this.CashierUId = model.cashierUid;
            this.Createtime = model.datetime;
            this.CustomerUId = model.customerUid;
            this.Id = model.uid;
            this.Money = model.rechargeMoney;
            this.PayMethod = model.payMethod;
            this.PayMethodCode = model.payMethodCode;
            // A request without a charge rule gives 0 here, and 0 is also the uid passed to the
            // repository lookup below.
            this.ChargeRuleUid = model.chargeRuleUid ?? 0;
            this.GuiderUid = model.guiderUid;
            this.saleGuiderList = model.saleGuiderList;
            this.RechargeType = model.rechargeType;
            this.remark = model.remark;

            // When giftType is 4, the request's giftMoney and giftPoint are ignored. Each gift
            // item of type 0 sets GiftMoney and each item of type 2 sets GiftPoint, so with
            // several items of one type the last one wins. A null amount or point becomes 0, other
            // types are skipped, and with no matching items both values stay 0.
            if (giftType == 4)
            {
                IRechargeRepository rechargeRepository = Infrastructure.ObjectsContainer.GetObject<IRechargeRepository>();
                List<ChargeRuleGiftItem> chargeGiftLst = rechargeRepository.GetByChargeRuleUid(model.chargeRuleUid ?? 0);
                foreach (var chargeGift in chargeGiftLst)
                {
                    if (chargeGift.GiftType == 0)
                    {
                        GiftMoney = chargeGift.GiftAmount ?? decimal.Zero;
                    }
                    if (chargeGift.GiftType == 2)
                    {
                        GiftPoint = chargeGift.GiftPoint ?? decimal.Zero;
                    }
                }
            }
            else
            {
                this.GiftMoney = model.giftMoney;
                this.GiftPoint = model.giftPoint;
            }

            // This is set after the gift values, so every instance built from a request ends with
            // state 0.
            this.state = 0;
        }
    }
}
