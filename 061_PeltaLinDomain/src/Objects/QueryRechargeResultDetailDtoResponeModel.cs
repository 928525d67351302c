/*
 * ApiResult holding one RechargeDetails record in data.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryRechargeResultDetailDtoResponeModel : ApiResult
    {
        public RechargeDetails data { get; set; }
    }
}
