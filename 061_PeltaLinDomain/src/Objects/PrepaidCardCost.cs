/*
 * Records one prepaid-card payment on a ticket and converts it for printing and for the ticket
 * upload request. The TemplateField attributes expose the card number, the amount and the balance
 * after payment to printer templates, with the two money values formatted as N2.
 */
using Newtonsoft.Json;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.TemplateAnalyzer;
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 储值卡消费
    /// </summary>
    [Serializable]
    public class PrepaidCardCost
    {
        public PrepaidCardCost() { }
        /// <summary>
        /// 储值卡消费
        /// </summary>
        public PrepaidCardCost(long uid, long cId, decimal price, decimal balance, string cardNo)
        {
            // Parameters map by position: uid becomes id, cId becomes prepaidCardUid, and price
            // becomes amount.
            this.id = uid;
            this.prepaidCardUid = cId;
            this.amount = price;
            this.balance = balance;
            this.CardNo = cardNo;
        }

        public long id { get; set; }
        public long prepaidCardUid { get; set; }
        /// <summary>
        /// 储值卡卡号
        /// </summary>
        [TemplateField("预付卡卡号")]
        public string CardNo { get; set; }
        /// <summary>
        /// 储值卡消费
        /// </summary>
        [TemplateField("预付卡消费", Format = "N2")]
        public decimal amount { get; set; }
        /// <summary>
        /// 储值卡可用金额
        /// </summary>
        public decimal CanUseAmount { get; set; }
        public decimal? balance { get; set; }
        public long ticketUid { get; set; }
        /// <summary>
        /// 是否有规则选择 如（满10返50）
        /// </summary>
        public bool HasSelectionRule { get; set; }
        /// <summary>
        /// 扫码
        /// </summary>
        public string ScanCode { get; set; }

        /// <summary>
        /// 预付卡余额
        /// </summary>
        /// <returns></returns>
        [TemplateField("预付卡余额", Format = "N2")]
        public decimal? GetBalanceWithPaid()
        {
            // Gives the balance left after this payment, which is balance minus amount: for
            // example 100.00 minus 30.00 gives 70.00. When no balance is known the result is null
            // rather than minus the amount.
            if (!this.balance.HasValue)
                return null;
            var bal = this.balance;
            decimal money = this.amount;
            return bal == null ? null : (decimal?)(bal.GetValueOrDefault() - money);
        }

        /// <summary>
        /// Copies only three things into the request: the card uid, the amount, and the scanned
        /// code as payToken. The id, CardNo, balance and ticketUid are not carried over.
        /// </summary>
        public TicketAddRequestModel.PrepaidCardCost ToRequestPrepaidCardCost()
        {
            TicketAddRequestModel.PrepaidCardCost pc = new TicketAddRequestModel.PrepaidCardCost();
            pc.uid = this.prepaidCardUid;
            pc.amount = this.amount;
            pc.payToken = ScanCode;
            return pc;
        }
    }
}
