/*
 * Discount code task service with paged task and task-product queries plus a print-state update,
 * each reporting a message through its out parameter.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services
{
	/// <summary>
	/// 折码任务业务服务接口。
	/// </summary>
	public interface IDiscountCodeTaskServices : IBaseServices
	{
		DiscountCodeTaskPageResult QueryTaskPage(DiscountCodeTaskPageRequestModel requestModel, out String msg);

		DiscountCodeTaskProductPageResult QueryTaskProductPage(DiscountCodeTaskProductPageRequestModel requestModel, out String msg);

		bool UpdatePrintState(DiscountCodeUpdatePrintStateRequestModel requestModel, out String msg);
	}
}
