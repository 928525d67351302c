/*
 * Calls remote HTTP endpoints for beverage deposit orders and deposit request orders, and reports
 * each outcome as a bool plus a message. Every method builds its request model, sends it through
 * DoJavaApiRequest with a 30000 timeout, and copies the reply's payload and message into out
 * parameters. It returns true only when the reply status is Success. Exceptions are logged through
 * the ILogger resolved from InstanceFactory and become false with a localized prefix plus the
 * exception text; list out parameters are null on that path. The methods share no state, so calls
 * can come in any order.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;

namespace PeltaLin.BeverageDepositModule.Models
{
	/// <summary>
	/// Callers must check the returned bool before using the out data, because a reply that is not
	/// Success still has its payload and message copied out.
	/// </summary>
	public class BeverageDepositOrderService : IBaseServices, IBeverageDepositOrderService
	{
		/// <summary>
		/// pageSize is sent as needRows, the row count asked of the server; no paging position is
		/// sent.
		/// </summary>
		public bool QueryLatestTakeDepositOrder(int pageSize, out IEnumerable<LatestTakeDepositOrderResponseItem> latestTakes, out string msg)
		{
			try
			{
				ApiResult<IEnumerable<LatestTakeDepositOrderResponseItem>> apiResult = this.DoJavaApiRequest<LatestTakeDepositOrderRequestModel, ApiResult<IEnumerable<LatestTakeDepositOrderResponseItem>>>("/peltalin-api2/pos/v1/beverageDeposit/queryLatestTakeDepositOrder", new LatestTakeDepositOrderRequestModel
				{
					needRows = pageSize
				}, 30000);
				// Copied before the status check, so a failed reply can still leave a null or
				// partial list here.
				latestTakes = apiResult.Result;
				msg = apiResult.GetMessage();
				// Any status other than Success gives false, while msg still carries the server's
				// own message.
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("获取今日最新的取酒单失败！".Localize(), ex);
				latestTakes = null;
				// The exception text is appended to the prefix, so a timeout or connection error
				// reaches the user verbatim.
				msg = "获取今日最新的取酒单失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// The window runs from startTime up to tomorrow's midnight, so all of today is included.
		/// For example, a call at 15:00 on the 10th sends an endTime of the 11th at 00:00, whatever
		/// startTime is.
		/// </summary>
		public bool QueryBeverageDepositOrderDetails(int pageNum, int pageSize, string keyword, DateTime startTime, out IEnumerable<BeverageDepositOrder> orders, out string msg)
		{
			try
			{
				ApiResult<JavaPager<BeverageDepositOrder>> apiResult = this.DoJavaApiRequest<QueryBeverageDepositOrderDetailsRequestModel, ApiResult<JavaPager<BeverageDepositOrder>>>("/peltalin-api2/pos/v1/beverageDeposit/queryOrderDetails", new QueryBeverageDepositOrderDetailsRequestModel
				{
					pageSize = pageSize,
					currentPage = pageNum,
					queryStr = keyword,
					startTime = startTime,
					endTime = DateTime.Today.AddDays(1.0)
				}, 30000);
				// The null-conditional guards against a missing pager. Only the rows of the
				// requested page are handed back; any other pager data is dropped.
				orders = apiResult.Result?.result;
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("查询酒水寄存订单失败！".Localize(), ex);
				orders = null;
				msg = "查询酒水寄存订单失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Fetches full orders for a set of uids. The take-out remind handler calls this with a
		/// one-element array and uses only the first order returned.
		/// </summary>
		public bool QueryBeverageDepositOrderDetailByUids(IEnumerable<long> uids, out IEnumerable<BeverageDepositOrder> orders, out string msg)
		{
			try
			{
				ApiResult<IEnumerable<BeverageDepositOrder>> apiResult = this.DoJavaApiRequest<QueryBeverageDepositOrderDetailByUidRequestModel, ApiResult<IEnumerable<BeverageDepositOrder>>>("/peltalin-api2/pos/v1/beverageDeposit/queryOrderDetailsByUids", new QueryBeverageDepositOrderDetailByUidRequestModel
				{
					orderUids = uids
				}, 30000);
				orders = apiResult.Result;
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("查询顾客酒水寄存订单失败！".Localize(), ex);
				orders = null;
				msg = "查询顾客酒水寄存订单失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// isAdd only chooses the endpoint; the same request model and the same DTO are sent for
		/// both add and update.
		/// </summary>
		public bool AddOrUpdateBeverageDepositOrder(BeverageDepositOrderDto order, bool isAdd, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<AddOrUpdateBeverageDepositOrderRequestModel, ApiResult>(isAdd ? "/peltalin-api2/pos/v1/beverageDeposit/addDeposit" : "/peltalin-api2/pos/v1/beverageDeposit/updateBeverageDepositOrder", new AddOrUpdateBeverageDepositOrderRequestModel
				{
					dto = order
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("新增更新顾客酒水寄存订单失败！".Localize(), ex);
				msg = "新增更新顾客酒水寄存订单失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Renewal posts the whole order DTO to the item-adding endpoint, reusing the add/update
		/// request model.
		/// </summary>
		public bool RenewBeverageDepositOrder(BeverageDepositOrderDto order, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<AddOrUpdateBeverageDepositOrderRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDeposit/addBeverageDepositItem", new AddOrUpdateBeverageDepositOrderRequestModel
				{
					dto = order
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("续存酒水寄存订单失败！".Localize(), ex);
				msg = "续存酒水寄存订单失败！".Localize() + ex.Message;
				return false;
			}
		}

		public bool TakeOutBeverageDepositOrder(TakeOutBeverageDepositOrderDto order, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<TakeOutBeverageDepositOrderRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDeposit/takeDepoist", new TakeOutBeverageDepositOrderRequestModel
				{
					dto = order
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("取出酒水订单失败！".Localize(), ex);
				msg = "取出酒水订单失败！".Localize() + ex.Message;
				return false;
			}
		}

		public bool TakeBeverageDepositToBack(TakeBeverageDepositToBackDto order, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<TakeBeverageDepositToBackRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDeposit/takeDepositToBack", new TakeBeverageDepositToBackRequestModel
				{
					dto = order
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("酒水订单回库失败！".Localize(), ex);
				msg = "酒水订单回库失败！".Localize() + ex.Message;
				return false;
			}
		}

		public bool ChangeBeverageDepositExpiredDateTime(ChangeBeverageDepositExpiredDateDto order, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<ChangeBeverageDepositExpiredDateRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDeposit/changeExpiredDateTime", new ChangeBeverageDepositExpiredDateRequestModel
				{
					dto = order
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("酒水订单延期失败！".Localize(), ex);
				msg = "酒水订单延期失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Unlike the order query, the window starts one year before today, and its end keeps
		/// dateTime's time of day. For example, a dateTime of the 10th at 18:00 gives an endTime of
		/// the 11th at 18:00. No keyword is sent, so queryStr keeps its default.
		/// </summary>
		public bool QueryItemsForBack(int pageNum, int pageSize, DateTime dateTime, out IEnumerable<BeverageDepositOrderItemForBack> orders, out string msg)
		{
			try
			{
				ApiResult<JavaPager<BeverageDepositOrderItemForBack>> apiResult = this.DoJavaApiRequest<QueryBeverageDepositOrderDetailsRequestModel, ApiResult<JavaPager<BeverageDepositOrderItemForBack>>>("/peltalin-api2/pos/v1/beverageDeposit/queryItemsForBack", new QueryBeverageDepositOrderDetailsRequestModel
				{
					pageSize = pageSize,
					currentPage = pageNum,
					startTime = DateTime.Today.AddYears(-1),
					endTime = dateTime.AddDays(1.0)
				}, 30000);
				orders = apiResult.Result?.result;
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("查询所有会员可回库的信息失败！".Localize(), ex);
				orders = null;
				msg = "查询所有会员可回库的信息失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Voiding sends the whole order DTO rather than just its uid, through the same request
		/// model used for add and update.
		/// </summary>
		public bool DeleteBeverageDepositOrder(BeverageDepositOrderDto order, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<AddOrUpdateBeverageDepositOrderRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDeposit/delBeverageDepositOrder", new AddOrUpdateBeverageDepositOrderRequestModel
				{
					dto = order
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("作废酒水寄存订单失败！".Localize(), ex);
				msg = "作废酒水寄存订单失败！".Localize() + ex.Message;
				return false;
			}
		}

		public bool AddBeverageDepositRequestOrder(BeverageDepositRequestOrderDto requestOrder, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<BeverageDepositRequestOrderRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDepositRequest/addRequestOrder", new BeverageDepositRequestOrderRequestModel
				{
					dto = requestOrder
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("新增酒水寄存申请单失败！".Localize(), ex);
				msg = "新增酒水寄存申请单失败！".Localize() + ex.Message;
				return false;
			}
		}

		public bool UpdateBeverageDepositRequestOrder(BeverageDepositRequestOrderDto requestOrder, out string msg)
		{
			try
			{
				ApiResult apiResult = this.DoJavaApiRequest<BeverageDepositRequestOrderRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDepositRequest/updateRequestOrder", new BeverageDepositRequestOrderRequestModel
				{
					dto = requestOrder
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("更新酒水寄存申请单失败！".Localize(), ex);
				msg = "更新酒水寄存申请单失败！".Localize() + ex.Message;
				return false;
			}
		}

		public bool DeleteBeverageDepositRequestOrder(long requestOrderUid, string delReason, out string msg)
		{
			try
			{
				// The same reason text is sent in both the remark and delReason fields.
				ApiResult apiResult = this.DoJavaApiRequest<DeleteBeverageDepositRequestOrderRequestModel, ApiResult>("/peltalin-api2/pos/v1/beverageDepositRequest/delRequestOrder", new DeleteBeverageDepositRequestOrderRequestModel
				{
					requestOrderUid = requestOrderUid,
					remark = delReason,
					delReason = delReason
				}, 30000);
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("删除酒水寄存申请单失败！".Localize(), ex);
				msg = "删除酒水寄存申请单失败！".Localize() + ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Here the caller supplies endTime directly, and status is nullable and is passed through
		/// unchanged; the page number goes in pageNum rather than currentPage.
		/// </summary>
		public bool QueryBeverageDepositRequestOrders(int pageNum, int pageSize, string keyword, DateTime startTime, DateTime endTime, int? status, out IEnumerable<BeverageDepositRequestOrderDto> requestOrders, out string msg)
		{
			try
			{
				ApiResult<JavaPager<BeverageDepositRequestOrderDto>> apiResult = this.DoJavaApiRequest<QueryBeverageDepositRequestOrdersRequestModel, ApiResult<JavaPager<BeverageDepositRequestOrderDto>>>("/peltalin-api2/pos/v1/beverageDepositRequest/queryRequestOrderPage", new QueryBeverageDepositRequestOrdersRequestModel
				{
					pageNum = pageNum,
					pageSize = pageSize,
					keyword = keyword,
					startTime = startTime,
					endTime = endTime,
					status = status
				}, 30000);
				requestOrders = apiResult.Result?.result;
				msg = apiResult.GetMessage();
				return apiResult.Status == ResponseStatus.Success;
			}
			catch (Exception ex)
			{
				InstanceFactory.Current.GetInstance<ILogger>().ErrorAsync("查询酒水寄存申请单失败！".Localize(), ex);
				requestOrders = null;
				msg = "查询酒水寄存申请单失败！".Localize() + ex.Message;
				return false;
			}
		}
	}
}
