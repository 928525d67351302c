/*
 * Request that carries one order sn for reversing a ticket validation.
 */
namespace PeltaLin.Domain.Objects
{
    public class ReverseValidateTicketRequestModel : BaseApiModel
    {
        public string sn { get; set; }
    }
}
