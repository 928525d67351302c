using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// A shopping (stored-value) card offered for the order: the amount to use, its balance, and after the calculation the amount it can and does pay.
    /// </summary>
    [Serializable]
    public class ShoppingCard
    {
        public void addShoppingCardBasis(ShoppingCardBasis basis)
        {
            Basis.Add(basis);
        }

        public long Uid { get; set; }

        public long ShoppingCardRuleUid { get; set; }

        public decimal? UseAmount { get; set; }

        public decimal? Balance { get; set; }

        public ShoppingCardProductSelectionRule SelectionRule { get; set; }

        public List<ShoppingCardBasis> Basis { get; set; } = new List<ShoppingCardBasis>();

        public decimal? CanUseAmount { get; set; }

        public decimal? RealUseAmount { get; set; }
    }
}
