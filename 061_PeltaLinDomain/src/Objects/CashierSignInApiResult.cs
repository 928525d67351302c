/*
 * Extends ApiResult with the sign-in's existing terminal device bindings, an industry name and
 * number, and the int array NeedBindVipTypes.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
	public class CashierSignInApiResult : ApiResult
	{
		public List<UserVipTypeTerminalDeviceBinding> AlreadyDeviceBindings { get; set; }
		public string CashierSignIndustryName { get; set; }
		public string CashierSignIndustryNumber { get; set; }
		public int[] NeedBindVipTypes { get; set; }
	}
}
