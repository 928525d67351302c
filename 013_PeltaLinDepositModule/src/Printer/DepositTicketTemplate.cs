/*
 * Holds the values printed on a deposit receipt. Each property carries a TemplateFieldAttribute
 * whose name matches a #{...} placeholder in the DepositTicketDataReader template, including the
 * barcode placeholder fed by DepositUid. SetTemplate fills all eight fields in one call.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.P;
using System;

namespace PeltaLin.DepositModule.Printer
{
    internal class DepositTicketTemplate : BaseTemp
    {
        /// <summary>
        /// Every argument is assigned to its matching property unchanged. Nothing is checked or
        /// formatted here, so null strings are stored as given.
        /// </summary>
        internal void SetTemplate(decimal depositAmount,DateTime dateTime,string paymentName, string cashierName,string phoneNumber, long depositUid ,string areaName, string tableNumber)
        {
            DepositAmount = depositAmount;
            DateTime = dateTime;
            PaymentName = paymentName;
            CashierName = cashierName;
            PhoneNumber = phoneNumber;
            DepositUid = depositUid;
            AreaName = areaName;
            TableNumber = tableNumber;
        }

        [TemplateFieldAttribute("订金金额")]
        public decimal DepositAmount { get; set; }

        [TemplateFieldAttribute("收取时间")]
        public DateTime DateTime { get; set; }

        [TemplateFieldAttribute("支付方式")]
        public string PaymentName { get; set; }

        [TemplateFieldAttribute("操作人")]
        public string CashierName { get; set; }

        [TemplateFieldAttribute("手机号")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// This is a long order id, not a formatted code. The template prints it both as text and
        /// as a barcode.
        /// </summary>
        [TemplateFieldAttribute("订金编码")]
        public long DepositUid { get; set; }

        [TemplateFieldAttribute("区域")]
        public string AreaName { get; set; }

        [TemplateFieldAttribute("桌号")]
        public string TableNumber { get; set; }


        internal override bool ClearTemplate()
        {
            throw new System.NotImplementedException();
        }

        internal override string GetCurrentContext()
        {
            throw new System.NotImplementedException();
        }

        internal override string GetDriveContext()
        {
            throw new System.NotImplementedException();
        }
    }
}
