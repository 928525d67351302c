/*
 * Request body for posting stock estimates: the API model wraps one dto with a record uid,
 * cashier, remark and time, and a list of products, each with a taken stock amount and the uid of
 * the unit it is counted in.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class EstimateProductStockRequestModel : BaseApiModel
    {
        public EstimateProductDto estimateProductDto { get; set; }
    }

    [Serializable]
    public class EstimateProductDto
    {
        public long uid { get; set; }

        public long cashierUid { get; set; }

        public string remark { get; set; }

        public DateTime dateTime { get; set; }

        public System.Collections.Generic.List<EstimateProduct> estimateProducts { get; set; }
    }

    [Serializable]
    public class EstimateProduct
    {
        public long productUid { get; set; }

        public decimal takingStock { get; set; }

        public long takingStockUnitUid { get; set; }
    }
}
