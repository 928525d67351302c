/*
 * Holds only enums and string constants that name trace data: pending-order trace actions and
 * results, key names for trace fields, menu click actions and sources, and an H5 pay sync action.
 */
using System;

namespace PeltaLin.Domain.Objects
{
	/// <summary>
	/// Each member has an explicit integer, so reordering or inserting members leaves existing
	/// values unchanged; a new action needs a fresh number.
	/// </summary>
	public enum PendingOrderTraceAction
	{
		Add = 0,
		Modify = 1,
		Delete = 2,
		Confirm = 3,
		KaiTaiAndAdd = 4,
		ModifyTableStatusAndOrder = 5,
		KaiTaiAdd = 6,
		LinkTableAdd = 7,
	}

	/// <summary>
	/// Explicit values keep Start, Success, Fail and Skip at 0 to 3 whatever the declaration order.
	/// </summary>
	public enum PendingOrderTraceResult
	{
		Start = 0,
		Success = 1,
		Fail = 2,
		Skip = 3,
	}

	/// <summary>
	/// Nested classes group the trace key strings; changing a string changes the key that is used,
	/// while the C# name stays the same.
	/// </summary>
	public static class PendingOrderTraceConst
	{
		public static class Field
		{
			public const string PendingOrderUid = "pendingOrderUid";
			public const string TableStatusUid = "tableStatusUid";
			public const string TableUid = "tableUid";
			public const string GroupUid = "groupUid";
			public const string SourceType = "sourceType";
			public const string SourceNumber = "sourceNumber";
			public const string StateBefore = "stateBefore";
			public const string StateAfter = "stateAfter";
			public const string TotalAmount = "totalAmount";
			public const string ItemCount = "itemCount";
			public const string Quantity = "quantity";
			public const string ActionCode = "actionCode";
			public const string Result = "result";
			public const string Action = "action";
			public const string Cost = "cost";
		}

		public static class LocalField
		{
			public const string MethodName = "methodName";
			public const string ResponseMsg = "responseMsg";
			public const string ExceptionType = "exceptionType";
			public const string PendingOrderInfo = "pendingOrderInfo";
			public const string TableStatusInfo = "tableStatusInfo";
			public const string PendingOrderItems = "pendingOrderItems";
		}
	}

	public static class MenuClickTraceAction
	{
		public const string Open = "open";
		public const string Select = "select";
	}

	public static class MenuClickTraceSource
	{
		public const string MainMenu = "main_menu";
		public const string ShortcutMenuEditor = "shortcut_menu_editor";
		public const string MainViewShortcut = "main_view_shortcut";
		public const string MainViewOrderAction = "main_view_order_action";
	}

	public enum PeltalinH5PaySyncAction
	{
		SkipExistingTicket,
		StoreUntilCashierLogin,
		FetchAndWriteTicket
	}
}
