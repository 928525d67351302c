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
	}
}
