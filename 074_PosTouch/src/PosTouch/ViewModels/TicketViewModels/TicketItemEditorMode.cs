#region

using System;

#endregion

namespace PosTouch.ViewModels.TicketViewModels
{
	/// <summary>
	/// 小票菜品编辑界面显示模式
	/// </summary>
	[Serializable]
	public enum TicketItemEditorMode
	{
		/// <summary>
		/// 菜品金额编辑
		/// </summary>
		TicketItemPriceEdtor,

		/// <summary>
		/// 导购员选择
		/// </summary>
		TicketItemGuiderSeletor
	}
}
