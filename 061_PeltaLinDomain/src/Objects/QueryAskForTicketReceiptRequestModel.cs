/*
 * Request keyed by order sn, an openId and a customer uid.
 */
namespace PeltaLin.Domain.Objects
{
    public class QueryAskForTicketReceiptRequestModel : BaseApiModel
    {
		public string sn { get; set; }
		public string openId { get; set; }
		public long customerUid { get; set; }
		
	}
}
