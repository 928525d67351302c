/*
 * A result type whose data property carries a sequence of CustomerCamera records.
 */
using System;
using System.Collections.Generic;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerCameraDto : ApiResult
    {
        public IEnumerable<CustomerCamera> data { get; set; }
    }
}
