using System;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// 盘点单子报废、验收单待入库批次 Enum.
	/// </summary>
	[Flags]
	public enum StocktakingPendingDocumentType
	{
		/// <summary>
		/// The values are powers of two, so document types combine with bitwise OR. None is zero.
		/// </summary>
		None = 0,
		/// <summary>
		/// 验收单
		/// </summary>
		Acceptance = 1,
		/// <summary>
		/// 报废出库单
		/// </summary>
		DiscardInventory = 2,
		/// <summary>
		/// 流水单
		/// </summary>
		StockFlow = 4,
	}
}
