using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public partial class SearchProductF5Param
    {
        private List<long> limitProductUids;

        /// <summary>
        /// Products the search leaves out (the product module's F5 search and the production
        /// materials picker); a single LimitProductUid counts as a list of one.
        /// </summary>
        public List<long> LimitProductUids
        {
            get
            {
                if (limitProductUids != null) return limitProductUids;
                return LimitProductUid.HasValue ? new List<long> { LimitProductUid.Value } : null;
            }
            set { limitProductUids = value; }
        }

        /// <summary>
        /// Leave out combo (case) products.
        /// </summary>
        public bool IsFilterCaseProduct { get; set; }

        /// <summary>
        /// Leave out products whose supply is stopped.
        /// </summary>
        public bool ExcludeStopSupplyProduct { get; set; }

        /// <summary>
        /// Limit the list to the products the cashier may sell (the cashier's product range).
        /// </summary>
        public bool EnableLimitProductAuth { get; set; }

        /// <summary>
        /// Leave out products hidden from ordering.
        /// </summary>
        public bool IsHideFromOrder { get; set; }

        /// <summary>
        /// The cashier right that shows the stock column; null: the plain stock-reading right.
        /// </summary>
        public PeltaLin.Domain.Objects.CashierAuthKey? StockColumnAuthKey { get; set; }
    }
}
