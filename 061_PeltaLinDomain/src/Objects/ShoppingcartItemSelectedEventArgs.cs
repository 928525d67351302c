using System;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 购物车选中项改变的事件参数
	/// </summary>
	public class ShoppingcartItemSelectedEventArgs : EventArgs
	{
		/// <summary>
		/// The setters are internal, so only this assembly can fill these values.
		/// </summary>
		public V_Ticket Shoppingcart { get; internal set; }

		/// <summary>
		///  去获取当前购物车中选中的商品项
		/// </summary>
		public V_TicketItem SelectedItem { get; internal set; }

		/// <summary>
		/// 通知购物车刷新选中项，来源。
		/// </summary>
		public object Source { get; internal set; }
	}
}
