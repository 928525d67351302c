using cn.dalrerio.peltalin.checkout.vo;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 商品合并拆分 Model
	/// </summary>
	public class CheckoutItemSplitMergeModel
	{
		/// <summary>
		/// 新商品
		/// </summary>
		public V_TicketItem newShoppingcartItem { get; set; }
			
		/// <summary>
		/// 老商品
		/// </summary>
		public V_TicketItem oldShoppingcartItem { get; set; }
		
		/// <summary>
		/// 购物车商品
		/// </summary>
		public BasketItem basketItem { get; set; }
		
		/// <summary>
		/// 属性合并后的数据
		/// </summary>
		public PropertyMergeData data { get; set; }
		
		/// <summary>
		/// 附加消息内与数量相关的值
		/// </summary>
		public Dictionary<string, decimal> additionalInfoQuantities { get; set; } = new Dictionary<string, decimal>();
	}
}
