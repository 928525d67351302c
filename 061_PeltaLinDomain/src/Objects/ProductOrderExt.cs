/*
 * Pairs an order id with a free-text state detail and carries no logic.
 */
namespace PeltaLin.Domain.Objects
{
	using System.Linq;

#region Codegeneration coming from MDF

	public class ProductOrderExt
    {
		public long OrderId { get; set; }
        public string stateDetail { get; set; }
    }

	

#endregion



}
