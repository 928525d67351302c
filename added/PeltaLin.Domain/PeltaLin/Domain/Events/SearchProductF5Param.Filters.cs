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
    }
}
