/*
 * Request body for ticket validation, carrying one long uid.
 */
namespace PeltaLin.Domain.Objects
{
    public class ValidateTicketRequestModel : BaseApiModel
    {
        /// <summary>
        /// 唯一UId
        /// </summary>
        public long uid { get; set; }
    }
}
