/*
 * Holds one repayment ticket's values for the template printer. SetTemplate stores the four values
 * the caller knows. The cashier job number, store name and print time are read-only properties
 * computed when the printer reads them. TemplateField names link each property to a placeholder in
 * RepayTicketDataReader.
 */
using PosTouch;
using PosTouch.P;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;


namespace PeltaLin.TicketChargeModule.Printer
{
    /// <summary>
    /// 挂账还款小票模板
    /// </summary>
    internal class RepayTicketTemplate : BaseTemp
    {
        #region Public Methods

        /// <summary>
        /// 设置挂账还款小票模板
        /// </summary>
        /// <param name="subjectName">挂账账户名称</param>
        /// <param name="repayAmount">本次还款金额</param>
        /// <param name="repayPayMethodName">还款支付方式</param>
        /// <param name="usedAmount">剩余挂账金额</param>
        internal void SetTemplate(string subjectName,decimal repayAmount, string repayPayMethodName,decimal usedAmount)
        {
            // Only the caller's values are stored; usedAmount is printed as the amount still to
            // repay.
            SubjectName = subjectName;
            RepayAmount = repayAmount;
            RepayPayMethodName = repayPayMethodName;
            UsedAmount = usedAmount;
        }
#endregion

        #region Public Properties

        /// <summary>
        /// 获取或设置挂账账户名称
        /// </summary>
        [TemplateField("挂账账户名称")]
        public string SubjectName { get; set; }


        /// <summary>
        /// 获取或设置还款金额
        /// </summary>
        [TemplateField("还款金额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal RepayAmount { get; set; }

        /// <summary>
        /// 获取或设置支付方式
        /// </summary>
        [TemplateField("还款支付方式")]
        public string RepayPayMethodName { get; set; }

        /// <summary>
        /// 获取或设置剩余挂账金额
        /// </summary>
        [TemplateField("剩余待还金额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal UsedAmount { get; set; }

        /// <summary>
        /// 获取收银员工号
        /// </summary>
        [TemplateField("收银员工号")]
        public string CashierJobNumber
        {
            // Read from the security context at render time, so Cashier must be non-null when the
            // ticket prints.
            get { return Domain.Objects.SecurityContext.Cashier.JobNumber; }
        }

        /// <summary>
        /// 获取门店名称
        /// </summary>
        [TemplateField("门店名称")]
        public string StoreName
        {
            // Account must be set when the ticket renders; the value is not cached.
            get { return Domain.Objects.SecurityContext.Account.Company; }
        }

        /// <summary>
        /// 获取打印时间
        /// </summary>
        [TemplateField("打印时间", Format = "yyyy-MM-dd HH:mm:ss")]
        public DateTime PrintDateTime
        {
            // Evaluated on each read, so the time is when the printer reads the field, not when
            // SetTemplate ran.
            get { return DateTime.Now; }
        }
        #endregion

        internal override bool ClearTemplate() => true;
        internal override string GetDriveContext() => string.Empty;
        internal override string GetCurrentContext() => string.Empty;
    }
}
