/*
 * Result type that adds an optional server time to JsonResult's fields.
 */
using System;

namespace PosTouch
{
    [Serializable]
    class SdkCashierSiginResult : JsonResult
    {
        public DateTime? serverTime { get; set; }
    }
}
