/*
 * Pairs a product batch with its cost and gives it a match key through ICheckoutKey.
 */
using PosCheckout;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductBatchCost: ICheckoutKey
    {
        public long productUid { get; set; }

        public long batchUid { get; set; }

        public string batchNo { get; set; }

        public decimal cost { get; set; }

        /// <summary>
        /// Joins the product and batch uids with a dash, e.g. 12 and 5 give "12-5".
        /// </summary>
        public string ToMatchData()
        {
            return string.Format("{0}-{1}", productUid, batchUid);
        }
    }
}
