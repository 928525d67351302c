using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
	/// <summary>
	/// 请求收银员登陆事件
	/// </summary>
	public class RequestCashierLoginEvent : BaseEvent<RequestCashierLoginEventArgs>
	{
	}

	/// <summary>
	/// 请求收银员登陆事件参数
	/// </summary>
	public class RequestCashierLoginEventArgs : BaseWindowOwner
	{
		/// <summary>
		/// Options of the log-in window; null leaves the window's default.
		/// </summary>
		public bool? EnableSwitchIndustry { get; set; }
		public bool? EnableOpenSystemLog { get; set; }
		public bool? EnableOpenHangOverRecord { get; set; }
		public bool? EnableAddBackOfficeShortcut { get; set; }
	}
}
