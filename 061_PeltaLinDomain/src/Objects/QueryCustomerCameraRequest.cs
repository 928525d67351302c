/*
 * A request that names one customer by customerUid on top of BaseApiModel.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable()]
    public class QueryCustomerCameraRequest : BaseApiModel
    {
        public long customerUid { get; set; }
    }
}
