/*
 * Application states, numbered 0 to 2 in their declared order by default.
 */
namespace PeltaLin.Domain.Objects
{
	public enum ApplicationState
	{
		ApplicationLoadWithCashierLogin,
		CashierLogin,
		AfterCashierLogin
	}
}
