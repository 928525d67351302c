/*
 * Evaluates a cashier auth verification and returns a policy result.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
	public interface ICashierAuthRequestPolicy
	{
		CashierAuthRequestPolicyResult Evaluate(CashierAuthVerify cashierAuthVerify);
	}
}
