/*
 * Adds a cashier job number and a cashier password to a BaseApiModel request.
 */
namespace PeltaLin.Domain.Objects
{
	public class StoreOauthTokenRequestModel : BaseApiModel
	{
		public string cashierJobNumber { get; set; }
		public string cashierPassword { get; set; }
	}
}
