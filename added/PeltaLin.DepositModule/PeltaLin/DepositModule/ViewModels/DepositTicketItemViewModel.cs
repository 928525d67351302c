using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.DepositModule.ViewModels
{
    /// <summary>
    /// One deposit in the search list (held in no part; written from its callers:
    /// TypeDataTemplateSelector reads Status, 10 taken, 20 paid, else refunded).
    /// </summary>
    public class DepositTicketItemViewModel : Bindable
    {
        public DepositTicketItemViewModel(DepositPage page)
        {
            Page = page;
        }

        public DepositPage Page { get; }

        public long Uid => Page.uid;

        public int Status => Page.status;

        public string Tel => Page.tel;

        public string CustomerName => Page.customerName;

        public string TableName => Page.tableName;

        public decimal Amount => Page.totalAmount;

        public decimal Balance => Page.balance;

        public string CreateDatetime => Page.createDatetime;

        public string CashierName => Page.cashierName;

        public string Remark => Page.remark;

        public IEnumerable<DepositLog> Logs => Page.changeList;
    }
}
