/*
 * API result for a product refund: whether it was paid online, plus an associated ticket add
 * request.
 */
using System;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class RefundProductReturnData : PeltaLin.Domain.Objects.ApiResult
    {
        public RefundProductReturnResult result { get; set; }
    }

    [Serializable]
    public class RefundProductReturnResult
    {
        public bool IsOnlinePay { get; set; }
        public TicketAddRequestModel TicketAddRequest { get; set; }
    }
}
