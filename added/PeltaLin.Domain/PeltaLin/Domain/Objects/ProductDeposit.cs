using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One deposit or take-out of a member, with its product lines.
    /// </summary>
    [Serializable]
    public class ProductDeposit
    {
        public long uid { get; set; }
        public int chargeUserId { get; set; }
        public int customerUserId { get; set; }
        public long customerUid { get; set; }
        public long cashierUid { get; set; }
        public DateTime depositTime { get; set; }
        public string remark { get; set; }
        public List<DepositItem> items { get; set; }
    }

    /// <summary>
    /// A product line of a deposit: the product, its quantity and unit.
    /// </summary>
    [Serializable]
    public class DepositItem
    {
        public long productUid { get; set; }
        public decimal depositQuantity { get; set; }
        public long productUnitUid { get; set; }
        public string remark { get; set; }
        /// <summary>The quantity left on deposit after this take-out (074 Member/frmTakeDeposit.cs sends it).</summary>
        public decimal surplusQty { get; set; }
    }

    [Serializable]
    public class AddDepositRequest : PeltaLin.BaseApiModel
    {
        public ProductDeposit deposit { get; set; }
    }

    /// <summary>
    /// Take-outs of several accounts' deposits at once (a chain store takes out deposits of another).
    /// </summary>
    [Serializable]
    public class TakeDepositRequest : PeltaLin.BaseApiModel
    {
        public List<ProductDeposit> deposits { get; set; }
    }

    /// <summary>
    /// An exchange: the take-out of one product and the deposit of another in its place.
    /// </summary>
    [Serializable]
    public class ExchangeDepositRequest : PeltaLin.BaseApiModel
    {
        public ProductDeposit takeDeposit { get; set; }
        public ProductDeposit saveDeposit { get; set; }
    }

    /// <summary>
    /// The deposits of a member.
    /// </summary>
    [Serializable]
    public class QueryCustomerProductDepositRequest : PeltaLin.BaseApiModel
    {
        public long customerUid { get; set; }
    }

    /// <summary>
    /// The deposits of the member of a ticket.
    /// </summary>
    [Serializable]
    public class QueryCustomerDepositByTicketCustomerUidRequest : PeltaLin.BaseApiModel
    {
        public long customerUid { get; set; }
    }
}
