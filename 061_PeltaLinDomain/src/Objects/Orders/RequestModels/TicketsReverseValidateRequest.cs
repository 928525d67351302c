/*
 * Serializable request model, derived from BaseApiModel, that carries one ticket identifier as a
 * long.
 */
using System;

namespace PeltaLin.Domain.Objects.Orders.RequestModels
{
    [Serializable]
    public class TicketsReverseValidateRequest : BaseApiModel
    {
        public long ticketUid { get; set; }

        public TicketsReverseValidateRequest() { }
    }
}
