/*
 * Holds the values an invoice ticket prints and exposes them to the template engine through
 * TemplateField names, with several properties answering to two names. SetTemplate fills the order
 * number, time, amount, invoice link and queue number in one call. Assigning WebOrderNo looks up
 * the matching socket order, and GetOrderSource passes both values to the base class to determine
 * where the order came from.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using PosTouch.DAL;
using PosTouch.P;
using System;

namespace PosTouch.Printer.PrintDataReader
{
    partial class InvoiceTemplate : P.BaseTemp
    {
        public override PrintAction DefaultPrintAction
        {
            get
            {
                return PrintAction.InvoiceTicket;
            }
        }
        /// <summary>
        /// 此为订单号
        /// 在线订单用来拉取订单数据
        /// </summary>
        public override string PrintTaskWebOrderNo
        {
            get
            {
                return WebOrderNo;
            }
        }
        public override string PrintTaskSn
        {
            get
            {
                return Sn;
            }
        }
        /// <summary>
        /// Overwrites all five fields on each call; WebOrderNo and InvoiceAmount are set
        /// separately.
        /// </summary>
        internal void SetTemplate(string sn, string datetime, string takeMoney, string invoiceApiUrl, string lineUp)
        {
            Sn = sn;
            Datetime = datetime;
            TakeMoney = takeMoney;
            InvoiceApiUrl = invoiceApiUrl;
            LineUp = lineUp;
        }


        [TemplateField("店名")]
        public string StoreName
        {
            // Read from the signed-in account on every access, so the value is not stored with
            // this object.
            get { return SecurityContext.Account.Company; }
        }
        [TemplateField("订单号"), TemplateField("单据号")]
        public string Sn { get; set; }
        [TemplateField("时间"), TemplateField("下单时间")]
        public string Datetime { get; set; }
        [TemplateField("实收"), TemplateField("订单金额")]
        public string TakeMoney { get; set; }
        [TemplateField("电子发票")]
        public string InvoiceApiUrl { get; set; }
        [TemplateField("牌号")]
        public string LineUp { get; set; }

        [TemplateField("开票金额", Format = "$", FormatterType = typeof(AppConvertFormatter))]
        public decimal InvoiceAmount { get; set; }
        [TemplateField("打印时间")]
        public string PrintDateTime
        {
            get
            {
                // Evaluated on each read, so it shows the time the template is filled, not the
                // time the object was created.
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        string webOrderNo;
        private SocketOrder socketOrder;
        public string WebOrderNo
        {
            get
            {
                return webOrderNo;
            }
            set
            {
                webOrderNo = value;
                // Only a non-empty number triggers the lookup; setting null or empty leaves any
                // order loaded earlier in socketOrder.
                if (!string.IsNullOrEmpty(webOrderNo))
                {
                    socketOrder = SocketOrderServiceBase.GetSocketOrderByOrderNo(webOrderNo);
                }
            }
        }

        public override OrderSourceTemp GetOrderSource()
        {
            // When no socket order was loaded, null is passed as the second argument.
            return GetOrderSource(webOrderNo, socketOrder?.GetOrderSource());
        }
    }
}
