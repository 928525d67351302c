/*
 * Response wrapper that carries the unified-payment object in result, not data.
 */
using System;
using PeltaLin.Domain.Objects;
using Newtonsoft.Json;


namespace PosTouch
{
    [Serializable]
    class WaitForUserPayingResponeModel : NewJsonResult
    {
        /// <summary>
        /// 统一支付传去的信息对象
        /// </summary>
        public WaitForUserPayingResponseModel result { get; set; }
    }
}
