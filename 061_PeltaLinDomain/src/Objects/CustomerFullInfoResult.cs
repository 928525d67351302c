/*
 * A result type whose data property carries a single Customer record.
 */
using System;
namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class CustomerFullInfoResult : ApiResult
    {
        public Customer data { get; set; }
    }
}
