using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A customer's shopping card with its validity window.
    /// </summary>
    [Serializable]
    public class ShoppingCardDto
    {
        /// <summary>
        /// 0 when the card may be used.
        /// </summary>
        public int Flag { get; set; }
        public DateTime? StartUseDateTime { get; set; }
        public DateTime? ExpireDateTime { get; set; }
        /// <summary>
        /// What the card may be spent on.
        /// </summary>
        public List<ShoppingCardBasis> Basis { get; set; }

        /// <summary>
        /// The card's name and its spendable balance.
        /// </summary>
        public string Name { get; set; }
        public long UId { get; set; }
        public long ShoppingCardRuleUid { get; set; }
        public long ShoppingCardRuleUserUid { get; set; }
        public DateTime PurchaseDateTime { get; set; }
        public string createUserCompany { get; set; }
        public decimal Balance { get; set; }
        /// <summary>Amount chosen to use from the card; 0 uses the balance.</summary>
        public decimal UseAmount { get; set; }
        public decimal BalanceEx { get; set; }
    }
}
