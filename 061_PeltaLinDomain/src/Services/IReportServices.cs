using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 报表服务
    /// </summary>
    public interface IReportServices : IBaseServices
    {
        /// <summary>
        /// 是否有交班记录
        /// </summary>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        bool HaveReport(long cashierUId);

        /// <summary>
        /// 是否有交班记录
        /// </summary>
        /// <param name="cashierUId"></param>
        /// <returns></returns>
        bool HaveReport(long cashierUId,out bool haveHangOrder);

        /// <summary>
        /// 获取交班报表
        /// </summary>
        /// <returns></returns>
        HandOverReport GetHandOverReport(long cashierUId);

        /// <summary>
        /// 查询设备上次录入的交班金额
        /// </summary>
        /// <param name="queryClientDeviceLastHandoverInputCashAmountRequest"></param>
        /// <returns></returns>
        QueryClientDeviceLastHandoverInputCashAmountResponse QueryClientDeviceLastHandoverInputCashAmount(QueryClientDeviceLastHandoverInputCashAmountRequest queryClientDeviceLastHandoverInputCashAmountRequest);

        /// <summary>
        /// 查询会员消费统计数据
        /// </summary>
        /// <returns></returns>
        QueryProductSaleSummaryResponse QueryProductSaleSummary(QueryProductSaleSummaryRequest queryProductSaleSummaryRequest);

        /// <summary>
        /// 保存收银每日结算
        /// </summary>
        /// <returns></returns>
        bool SaveCashierDailySettlement(SaveCashierDailySettlementRequset saveCashierDailySettlementRequset);

        /// <summary>
        /// 查询收银每日结算流水
        /// </summary>
        /// <param name="getCashierDailySettlementRequset"></param>
        /// <returns></returns>
        GetCashierDailySettlementResponseDto GetCashierDailySettlement(GetCashierDailySettlementRequset getCashierDailySettlementRequset);

        /// <summary>
        /// 查询收银日结历史记录（分页）
        /// </summary>
        CashierDailySummaryLogsResponse LoadCashierDailySummaryLogs(LoadCashierDailySummaryLogsRequest request, out string msg);
    }
}
