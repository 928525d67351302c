/*
 * Carries the values of one recharge ticket. Each property's TemplateField name matches a #{...}
 * placeholder in RechargeTicketDataReader's template, which is how the printer fills the text.
 * SetTemplate has to run before printing, since all eight fields are plain auto properties.
 */
using PosTouch;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;

namespace PeltaLin.TicketChargeModule.Printer
{
    /// <summary>
    /// 挂账充值小票模板。
    /// </summary>
    public class RechargeTicketTemplate : BaseTemp
    {
        public void SetTemplate(
            string subjectName,
            decimal beforeBalance,
            decimal rechargeAmount,
            decimal afterBalance,
            DateTime rechargeTime,
            string cashierName,
            string cashierJobNumber,
            string storeName)
        {
            SubjectName = subjectName;
            BeforeBalance = beforeBalance;
            RechargeAmount = rechargeAmount;
            AfterBalance = afterBalance;
            RechargeTime = rechargeTime;
            CashierName = cashierName;
            CashierJobNumber = cashierJobNumber;
            StoreName = storeName;
        }

        [TemplateField("挂账账户名称")]
        public string SubjectName { get; set; }

        /// <summary>
        /// The three balances share the $ format through AppConvertFormatter, so they print alike.
        /// </summary>
        [TemplateField("充值前余额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal BeforeBalance { get; set; }

        [TemplateField("本次充值金额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal RechargeAmount { get; set; }

        [TemplateField("充值后余额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal AfterBalance { get; set; }

        /// <summary>
        /// Printed with a four-digit year and a 24-hour clock down to seconds.
        /// </summary>
        [TemplateField("充值时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime RechargeTime { get; set; }

        [TemplateField("收银员姓名")]
        public string CashierName { get; set; }

        [TemplateField("收银员工号")]
        public string CashierJobNumber { get; set; }

        [TemplateField("门店名称")]
        public string StoreName { get; set; }

        /// <summary>
        /// BaseTemp hooks: clearing reports success and both context strings are empty.
        /// </summary>
        internal override bool ClearTemplate() => true;
        internal override string GetDriveContext() => string.Empty;
        internal override string GetCurrentContext() => string.Empty;
    }
}
