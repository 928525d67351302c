/*
 * Wraps an ApiResult response whose result payload is one SocketOrderInfo.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch._Model.NAPI
{
    [Serializable]
    public class QueryProductOrderInfo : ApiResult
    {
        public SocketOrderInfo result { get; set; }
    }
}
