/*
 * A plain record for a dish served from a hung (pending) order, linking it to cart, order, product
 * and batch ids by value.
 */
namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 挂单上菜
	/// </summary>
	public class HangOrderServeDish
	{
		public long id { get; set; }
		public long userId { get; set; }
		public long cartItemId { get; set; }
		public string orderNo { get; set; }
		public long orderItemId { get; set; }
		public long productUid { get; set; }
		public long hangOrderUId { get; set; }
		public long hangOrderItemUid { get; set; }
		public decimal quantity { get; set; }
		/// <summary>
		/// This is nullable, so a missing flag can be told apart from false.
		/// </summary>
		public bool? isLater { get; set; }
		public long orderBatchUid { get; set; }
	}
}
