using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Events
{
	/// <summary>
    /// 收银员登陆
	/// </summary>
	public class CashierLoginFinishEvent : BaseEvent<CashierLoginFinishEventArgs>
    {

    }

	/// <summary>
	/// 收银员登陆结论
	/// </summary>
	public class CashierLoginFinishEventArgs
	{
		/// <summary>
		/// 收银员
		/// </summary>
		public Cashier Cashier { get; set; }
	}
}
