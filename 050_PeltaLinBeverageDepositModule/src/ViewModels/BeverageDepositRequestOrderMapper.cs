/*
 * Each of the three methods passes its arguments unchanged to the same-named method of
 * BeverageDepositRequestOrderDomainMapper and returns that result. This layer holds no mapping
 * logic of its own, so any change to the request shape or the confirmed-order shape belongs in the
 * domain mapper.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.BeverageDepositModule.ViewModels;

/// <summary>
/// 押酒操作申请单映射器：负责把本地调用上下文映射成接口需要的请求体，
/// 并将服务端返回的申请单转换为执行原有确认寄存流程所需的寄存单。
/// </summary>
internal static class BeverageDepositRequestOrderMapper
{
    /// <summary>
    /// 将寄存单转换为创建申请单请求。
    /// </summary>
    internal static BeverageDepositRequestOrderDto ToCreateRequest(
        BeverageDepositOrderDto order,
        string requesterCashierName)
    {
        return BeverageDepositRequestOrderDomainMapper.ToCreateRequest(order, requesterCashierName);
    }

    /// <summary>
    /// 将寄存单及操作前后阶段转换为申请单请求。
    /// </summary>
    internal static BeverageDepositRequestOrderDto ToRequest(
        BeverageDepositOrderDto order,
        int requestType,
        string requesterCashierName,
        IEnumerable<BeverageDepositRequestOrderStage> beforeOperateStages,
        IEnumerable<BeverageDepositRequestOrderStage> afterOperateStages)
    {
        // Both stage sequences and the request type are handed through as given, with no filtering
        // or reordering here.
        return BeverageDepositRequestOrderDomainMapper.ToRequest(
            order,
            requestType,
            requesterCashierName,
            beforeOperateStages,
            afterOperateStages);
    }

    /// <summary>
    /// This goes the opposite way to the two request builders: a request order plus operationUid
    /// back to a deposit order.
    /// </summary>
    internal static BeverageDepositOrderDto ToConfirmedOrder(BeverageDepositRequestOrderDto requestOrder, long operationUid)
    {
        return BeverageDepositRequestOrderDomainMapper.ToConfirmedOrder(requestOrder, operationUid);
    }
}
