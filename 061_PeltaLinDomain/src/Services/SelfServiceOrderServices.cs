/*
 * Fetches self-service orders from a remote API and stores the recent open ones locally.
 * QuerySelfServiceOrderPage posts a paging request through DoJavaApiRequest and unwraps the
 * returned page's result list. PullHistorySelfServiceOrders calls it for the last seven days with
 * states 0 and 1, filters the orders to those states again, and hands them to
 * SelfServiceOrderRepository.SaveSelfServiceOrders. Both methods return a success flag and report
 * failure text through msg instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.SelfService;
using SelfServiceOrder = PeltaLin.Domain.Objects.SelfService.SelfServiceOrder;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services
{
    public class SelfServiceOrderServices : ISelfServiceOrderServices, IBaseServices
    {
        /// <summary>
        /// 查询自助单分页
        /// </summary>
        /// <param name="model">分页查询请求</param>
        public bool QuerySelfServiceOrderPage(QuerySelfServiceOrderPageRequestModel model, out IEnumerable<SelfServiceOrder> selfServiceOrders, out string msg)
        {
            bool success = false;
            msg = "";
            // The outputs are assigned up front, so a failed or throwing request leaves callers
            // with an empty list and false rather than null.
            selfServiceOrders = new List<SelfServiceOrder>();
            try
            {
                var vm = this.DoJavaApiRequest<QuerySelfServiceOrderPageRequestModel, ApiResult<JavaPager<SelfServiceOrder>>>("peltalin-api2/pos/v1/selfServiceOrder/querySelfServiceOrderPage", model, 30 * 1000);
                if (vm.Status == ResponseStatus.Success)
                {
                    // Only the page's result member is passed out; the rest of the JavaPager is
                    // dropped.
                    selfServiceOrders = vm.Result.result;
                    success = true;
                }
                else
                {
                    msg = vm.GetMessage();
                    LoggerFactory.GetLogger().ErrorAsync($"拉取历史自助单数据失败:" + vm.GetMessage());
                }
            }
            catch (Exception ex)
            {
                // Unlike the non-success branch, this puts the full exception text, not just a
                // message, into msg.
                msg = "拉取历史自助单数据失败(ex):" + ex.ToString();
                LoggerFactory.GetLogger().ErrorAsync(msg);
            }
            return success;
        }

        /// <summary>
        /// 拉取历史自助订单
        /// </summary>
        public bool PullHistorySelfServiceOrders(out string msg)
        {
            bool success = false;
            msg = "";
            IEnumerable<SelfServiceOrder> selfServiceOrders = new List<SelfServiceOrder>();
            // Capturing the time once keeps both ends of the window consistent. For example, a run
            // at 10:00 asks for orders from 10:00 seven days earlier up to 10:00 now.
            var nowDateTime = DateTime.Now;
            success = QuerySelfServiceOrderPage(new QuerySelfServiceOrderPageRequestModel()
            {
                startDateTime = nowDateTime.AddDays(-7),
                endDateTime = nowDateTime,
                limitStates = new List<int>() { 0, 1 },
                sortType = "DESC"
            }, out selfServiceOrders, out msg);
            if (!success)
            {
                return success;
            }
            // Filters again on the client side to status 0 or 1, even though the request already
            // limited the states. The null-conditional leaves a null result as null.
            selfServiceOrders = selfServiceOrders?.Where(T => T.status == 0 || T.status == 1);
            // An empty or null filtered set counts as failure and gets its own message, and
            // nothing is saved.
            if (selfServiceOrders != null && selfServiceOrders.Count() > 0)
            {
                SelfServiceOrderRepository selfServiceOrderRepository = new SelfServiceOrderRepository();
                // From here, success and msg come from the repository save and overwrite the
                // query's values.
                success = selfServiceOrderRepository.SaveSelfServiceOrders(selfServiceOrders, out msg);
            }
            else
            {
                success = false;
                msg = "未获取到自助单订单数据！";
            }
            return success;
        }
    }
}
