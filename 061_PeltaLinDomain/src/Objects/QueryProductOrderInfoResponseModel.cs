/*
 * Extends ApiResult with a serializable result property holding one SocketOrderInfo.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryProductOrderInfoResponseModel : ApiResult
    {
        public SocketOrderInfo result { get; set; } 
    }
}
