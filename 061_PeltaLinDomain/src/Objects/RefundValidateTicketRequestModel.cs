/*
 * Request that carries one uid for refund ticket validation.
 */
namespace PeltaLin.Domain.Objects
{
    public class RefundValidateTicketRequestModel : BaseApiModel
    {
        public long uid { get; set; }
    }
}
