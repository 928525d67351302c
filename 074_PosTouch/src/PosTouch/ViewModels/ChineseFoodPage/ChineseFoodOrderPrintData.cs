/*
 * Carries everything needed for one kitchen print of a Chinese-food order, bundling the pending
 * order, table, table status, customer, print flag, kitchen order state and table text into one
 * object.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Objects;
using System.Collections.Generic;

namespace PosTouch.ViewModels.ChineseFoodPage
{
	/// <summary>
	/// 中餐点单厨房打印、二次点单厨房打印
	/// </summary>
	public class ChineseFoodOrderPrintData
	{
		/// <summary>
		/// Stores each argument as given, with no null checks or copies; note that tableStatus
		/// comes second but table comes last, so positional callers must keep that order.
		/// </summary>
		public ChineseFoodOrderPrintData(PendingOrderExtend pendingOrderExtend, TableStatus tableStatus, Customer customer, ChineseFoodOrderPrintManager.KitchenPrintFlag flag, KitchenOrderState orderState, string tableInfo, RestaurantTable table)
		{
			PendingOrderExtend = pendingOrderExtend;
			CurrentCustomer = customer;
			KitchenPrintFlag = flag;
			KitchenOrderState = orderState;
			TableInfo = tableInfo;
			CurrentTable = table;
			// PrintOrderItems is not set here and stays null until a caller assigns the items to
			// print.
			CurrentTableStatus = tableStatus;
		}

		/// <summary>
		/// 打印标志
		/// </summary>
		public ChineseFoodOrderPrintManager.KitchenPrintFlag KitchenPrintFlag { get; set; }

		/// <summary>
		/// 订单状态
		/// </summary>
		public KitchenOrderState KitchenOrderState { get; set; }

		/// <summary>
		/// 当前的餐桌
		/// </summary>
		public RestaurantTable CurrentTable { get; set; }

		/// <summary>
		/// 餐桌信息
		/// </summary>
		public string TableInfo { get; set; }

		/// <summary>
		/// 订单
		/// </summary>
		public PendingOrderExtend PendingOrderExtend { get; set; }

		/// <summary>
		/// 当前客户
		/// </summary>
		public Customer CurrentCustomer { get; set; }

		/// <summary>
		/// 当前餐桌状态
		/// </summary>
		public TableStatus CurrentTableStatus { get; set; }

		/// <summary>
		/// 打印项
		/// </summary>
		public List<PendingOrderItem> PrintOrderItems { get; set; }
	}
}
