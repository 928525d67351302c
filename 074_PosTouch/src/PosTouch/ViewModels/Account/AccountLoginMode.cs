#region


#endregion

namespace PosTouch.ViewModels.Account
{
	/// <summary>
	/// <see cref="CashierAccountLoginViewModel"/> 登陆模式
	/// </summary>
	public enum AccountLoginMode
	{
		/// <summary>
		/// 账户登陆
		/// <remarks>即帐套账户登陆</remarks>
		/// </summary>
		AccountLogin,

		/// <summary>
		/// 收银员账户登陆
		/// <remarks>用于防止商户或者员工串号登陆</remarks>
		/// </summary>
		CashierAccountLogin,
	}
}
