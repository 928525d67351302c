/*
 * Passes recharge records to RechargeService to add, modify or delete them, returning the
 * service's result; null records return true without reaching the service.
 */
using PeltaLin.Domain.Objects;
using PosTouch.DAL;
namespace PosTouch
{
	/// <summary>
	/// 充值业务逻辑处理接口
	/// </summary>
	internal static class RechargeManager
	{
		internal static bool AddRecharge(Recharge recharge)
		{
			if (recharge == null)
				return true;
			return RechargeService.AddRecharge(recharge);
		}

		internal static bool ModifyRecharge(Recharge recharge)
		{
			if (recharge == null)
				return true;
			return RechargeService.ModifyRecharge(recharge);
		}

		/// <summary>
		/// 删除一条充值记录
		/// </summary>
		internal static bool DeleteRechargeById(long id)
		{
			// The id is passed through unchecked.
			return RechargeService.DeleteRechargeById(id);
		}
	}
}
