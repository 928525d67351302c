/*
 * Builds cashier shift reports from local repositories and sends daily-settlement and sales
 * queries to remote APIs. HaveReport and GetHandOverReport both find the cashier's latest cashier
 * result, use its login time up to the current clock as the report window, and read order history
 * for that window. The hand-over report also gathers promotions and payments, and adds a nonzero
 * revolving amount as one extra payment row. The four remote methods share one pattern: send with
 * a 30-second timeout, log any message in the response, and turn exceptions into a logged error
 * with a null or false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public partial class ReportServices : IReportServices, IBaseServices
    {
        /// <summary>
        /// Overload for callers that only need to know whether the current shift has any order; the
        /// hang-order flag is computed and then dropped.
        /// </summary>
        public bool HaveReport(long cashierUId)
        {
            bool haveHangOrder;

            return HaveReport(cashierUId, out haveHangOrder);
        }

        /// <summary>
        /// 是否有报表统计
        /// </summary>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        public bool HaveReport(long cashierUId, out bool haveHangOrder)
        {
            // Repositories are fetched from ObjectsContainer on every call rather than kept in
            // fields.
            var cashierResultRepository = ObjectsContainer.GetObject<ICashierResultRepository>();
            var cashierResult = cashierResultRepository.GetLastCashierResultByCashierId(cashierUId);
            // Without a cashier result there is no shift start, so both outputs are false.
            if (cashierResult == null)
            {
                haveHangOrder = false;
                return false;
            }

            // The window runs from the last login up to now, so it grows with each later call.
            var startTime = cashierResult.LoginTime;
            var endTime = DateTime.Now;

            var reportRepository = ObjectsContainer.GetObject<IReportRepository>();
            var reportOrdersHistory = reportRepository.GetReportOrderHistory(startTime, endTime, cashierUId);
            // A shift holding only one hang order gives true for both this flag and the return
            // value.
            haveHangOrder = reportOrdersHistory.Any(o => o.OrderType == ReportOrderType.HangOrder);

            return reportOrdersHistory.Any();
        }

        /// <summary>
        /// Returns null when the cashier has no cashier result; otherwise the report covers the
        /// last login up to now.
        /// </summary>
        public HandOverReport GetHandOverReport(long cashierUId)
        {
            var cashierResultRepository = ObjectsContainer.GetObject<ICashierResultRepository>();
            var cashierResult = cashierResultRepository.GetLastCashierResultByCashierId(cashierUId);
            if (cashierResult == null)
                return null;

            var startTime = cashierResult.LoginTime;
            var endTime = DateTime.Now;

            var reportRepository = ObjectsContainer.GetObject<IReportRepository>();
            var reportOrdersHistory = reportRepository.GetReportOrderHistory(startTime, endTime, cashierUId);

            var promotionsHistory = reportRepository.GetPromotionHistory(startTime, endTime, cashierUId);

            var paymentRepository = ObjectsContainer.GetObject<IPaymentRepository>();
            // The same pay-method list goes to the payment-history query and to the report
            // constructor.
            var payMethods = paymentRepository.GetAllPayments(true, true, true);
            // ToList materialises the history so that the revolving row can be appended below.
            var paymentsHistory = reportRepository.GetPaymentHistory(startTime, endTime, cashierUId, payMethods).ToList();

            // A nonzero revolving amount becomes a synthetic payment row keyed by the cashier
            // result id, with no discount. For example, 200 adds one row with PayAmount 200, and
            // zero adds nothing.
            if (cashierResult.RevolvingAmount != 0)
            {
                paymentsHistory.Add(new ReportOrderPaymentHistoryItem
                {
                    OrderSourceUid = cashierResult.Id,
                    OrderState = ReportOrderState.Normal,
                    OrderType = ReportOrderType.RevolvingAmount,
                    PayAmount = cashierResult.RevolvingAmount,
                    PaymentDiscountAmount = 0,
                    PayMethodCode = 1,
                });
            }

            // The report's login and logout times are the same window used for every query above,
            // so its totals cover exactly the listed history.
            return new HandOverReport(reportOrdersHistory, paymentsHistory, payMethods, promotionsHistory)
            {
                LoginTime = startTime,
                LogoutTime = endTime,
                CashierUId = cashierUId,
                CashierResult = cashierResult,
            };
        }

        /// <summary>
        /// 查询日结时间范围内，每台设备最后一次交接班时输入的现金
        /// </summary>
        /// <returns></returns>
        public QueryClientDeviceLastHandoverInputCashAmountResponse QueryClientDeviceLastHandoverInputCashAmount(QueryClientDeviceLastHandoverInputCashAmountRequest queryClientDeviceLastHandoverInputCashAmountRequest)
        {
            // Stays null when the call throws or returns no response.
            QueryClientDeviceLastHandoverInputCashAmountResponse result = null;
            try
            {
                //超时30秒
                var response = this.DoJavaApiRequest<QueryClientDeviceLastHandoverInputCashAmountRequest, QueryClientDeviceLastHandoverInputCashAmountResponse>("peltalin-api2/pos/v1/handover/queryClientDeviceLastHandoverInputCashAmount", queryClientDeviceLastHandoverInputCashAmountRequest, 30000);
                if (response != null)
                {
                    var message = response.GetMessage();
                    // A non-empty message is logged as an error, but the response is still
                    // returned, so callers must check its contents themselves.
                    if (!string.IsNullOrEmpty(message))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(message);
                    }

                    result = response;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller sees null.
                LoggerFactory.GetLogger().ErrorAsync("查询日结时间范围内，每台设备最后一次交接班时输入的现金错误：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 查询产品销售明细返回结果
        /// </summary>
        /// <returns></returns>
        public QueryProductSaleSummaryResponse QueryProductSaleSummary(QueryProductSaleSummaryRequest queryProductSaleSummaryRequest)
        {
            // Same flow as the handover query, against a different API path.
            QueryProductSaleSummaryResponse result = null;
            try
            {
                //超时30秒
                var response = this.DoJavaApiRequest<QueryProductSaleSummaryRequest, QueryProductSaleSummaryResponse>("peltalin-api/api/auth/mobile/shop/product/sale/summary/get/", queryProductSaleSummaryRequest, 30000);
                if (response != null)
                {
                    var message = response.GetMessage();
                    if (!string.IsNullOrEmpty(message))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(message);
                    }

                    result = response;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, and the caller receives null.
                LoggerFactory.GetLogger().ErrorAsync("获取商品销售明细错误：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 保存日结信息
        /// </summary>
        /// <returns></returns>
        public bool SaveCashierDailySettlement(SaveCashierDailySettlementRequset saveCashierDailySettlementRequset)
        {
            bool isSuccessful = false;
            try
            {
                //超时30秒
                var response = this.DoStoreApiRequest<SaveCashierDailySettlementRequset, ApiResult>("pos/v1_02/CashierDailySettlement/Save", saveCashierDailySettlementRequset, 30000);
                if (response != null)
                {
                    var message = response.GetMessage();
                    if (!string.IsNullOrEmpty(message))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(message);
                    }

                    // Only a Success status yields true. A response that carries a message and
                    // still reports success returns true after logging.
                    isSuccessful = (response.Status == ResponseStatus.Success);
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the result false.
                LoggerFactory.GetLogger().ErrorAsync("日结保存出错：" + ex.ToString());
            }

            return isSuccessful;
        }

        /// <summary>
        /// 获取日结信息
        /// </summary>
        /// <returns></returns>
        public GetCashierDailySettlementResponseDto GetCashierDailySettlement(GetCashierDailySettlementRequset getCashierDailySettlementRequset)
        {
            GetCashierDailySettlementResponseDto result = null;
            try
            {
                //超时30秒
                var response = this.DoStoreApiRequest<GetCashierDailySettlementRequset, GetCashierDailySettlementResponse>("pos/v1_02/CashierDailySettlement/List", getCashierDailySettlementRequset, 30000);
                if (response != null)
                {
                    var message = response.GetMessage();
                    if (!string.IsNullOrEmpty(message))
                    {
                        LoggerFactory.GetLogger().ErrorAsync(message);
                    }

                    // Unlike the other queries, this one unwraps the inner result, so a response
                    // with an empty payload still returns null.
                    result = response.result;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取日结明细出错：" + ex.ToString());
            }

            return result;
        }

    }
}
