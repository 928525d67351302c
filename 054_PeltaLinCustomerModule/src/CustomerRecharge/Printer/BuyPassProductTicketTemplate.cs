/*
 * Collects the values printed on a ticket for buying pass products and exposes each one as a
 * property tagged with a template label, so a template analyzer can fill the printout by
 * attribute. SetTemplate stores the cashier, guider, purchase time, payment method and customer,
 * and the tagged getters format them when read. The caller assigns the two item lists separately.
 */
using System;
using System.Collections.Generic;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PeltaLin.Domain.Objects;
using PosTouch.P;

namespace PeltaLin.CustomerModule.CustomerRecharge.Printer
{
    internal class BuyPassProductTicketTemplate : BaseTemp
    {
        /// <summary>
        /// Overwrites all five values on each call, so one instance can be reused per purchase, but
        /// the item lists keep whatever they held before.
        /// </summary>
        internal void SetTemplate(Cashier cashier,
           SaleGuider guider,
           DateTime? buyDatetime,
           string payMethod, Customer customer)
        {
            this.Cashier = cashier;
            this.Guider = guider;
            this.BuyDatetime = buyDatetime;
            this.PayMethod = payMethod;
            this.Customer = customer;
        }

        [TemplateField("门店")]
        public string Company
        {
            get
            {
                // Read live from the signed-in account on every access rather than stored by
                // SetTemplate.
                return SecurityContext.Account.Company;
            }
        }
        [TemplateField("收银员")]
        public string CashierInfo { get { return Cashier != null ? Cashier.Name + "（" + Cashier.JobNumber + ")" : ""; } }
        public SaleGuider Guider { get; set; }
        [TemplateField("导购员")]
        public string GuiderInfo
        {
            get { if (Guider != null) { return Guider.GuiderName + "（" + Guider.GuiderJobNumber + ")"; } return ""; }
        }
        [TemplateField("购买时间")]
        public DateTime? BuyDatetime { get; set; }
        [TemplateField("支付方式")]
        public string PayMethod { get; set; }
        [TemplateList]
        internal List<PassProductItemTemp> PassProductItems { get; set; }
        [TemplateList("可用次卡")]
        internal List<PassProductItemTemp> CustomerPassProducts { get; set; }

        [TemplateField("会员姓名")]
        public string CustomerName { get { return Customer?.Name; } }
        [TemplateField("会员卡号")]
        public string CustomerNumber { get { return Customer?.Number; } }
        /// <summary>
        /// With no customer set, balance and points print as 0, while name and number come back
        /// null.
        /// </summary>
        [TemplateField("会员余额")]
        public decimal CustomerMoney { get { return Customer?.Money ?? 0; } }
        [TemplateField("会员积分")]
        public decimal CustomerPoint { get { return Customer?.Point ?? 0; } }


        internal override bool ClearTemplate()
        {
            // There is no per-ticket state to reset here, so clearing always reports success.
            return true;
        }

        internal override string GetCurrentContext()
        {
            // This template supplies no extra text for the current context or the drive context;
            // both return an empty string.
            return "";
        }

        internal override string GetDriveContext()
        {
            return "";
        }
    }

    class PassProductItemTemp
    {
        [TemplateField("次卡名称")]
        public string Name { get; set; }
        [TemplateField("次数")]
        public int Times { get; set; }
        [TemplateField("数量")]
        public decimal Qty { get; set; }
        [TemplateField("价格")]
        public decimal Price { get; set; }
        [TemplateField("次卡信息")]
        public string PassProductInfo { get; set; }

    }
}
