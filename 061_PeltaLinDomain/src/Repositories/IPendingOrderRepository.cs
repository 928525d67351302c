/*
 * Declares queries and updates for pending orders, found by table status, table status group, mark
 * number, group, order UId or source number. Single-key getters return one PendingOrder or
 * PendingOrderExtend, while multi-key getters take lists or sequences of UIds and return lists.
 * Two update methods change the state of several orders or the sale guiders of one order and
 * report a bool.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    public partial interface IPendingOrderRepository
    {
        /// <summary>
        /// isIncludeFinishState defaults to false, so a caller passing only the table status UId
        /// gets the false case.
        /// </summary>
        PendingOrderExtend GetPendinOrderByTableStatusUid(long tableStatusUid,bool isIncludeFinishState = false);

        List<PendingOrderExtend> GetPendinOrdersBymarkNo(string markNo);

        /// <summary>
        /// This returns the plain PendingOrder, while the next method, also keyed by an order UId,
        /// returns the PendingOrderExtend.
        /// </summary>
        PendingOrder GetPendinOrderByOrderUid(long orderUid);

        PendingOrderExtend GetPendinOrderByUid(long orderUid);

        bool IsPendingOrderLocked(long orderUid);

        List<PendingOrder> GetPendinOrderByTableStatusUids(List<long> tableStatusUids);

        List<PendingOrderForTableDisplay> GetPendingOrderForTableDisplayByTableStatusGroupUids(List<long> tableStatusGroupUids);

        List<long> GetAppointmentUids();

        /// <summary>
        /// 是否存在提货码对应的未结账订单
        /// </summary>
        /// <param name="sourceNumber">提货码</param>
        /// <returns></returns>
        bool IsExistPendingOrderBySourceNumber(string sourceNumber);

        List<PendingOrderExtend> GetPendinOrderByGroupUid(long groupUid);

        List<PendingOrderExtend> GetPendinOrderExtendByTableStatusUids(IEnumerable<long> tableStatusUids);

        /// <summary>
        /// One state value is applied to every UId in the list.
        /// </summary>
        bool UpdatePendinOrderState(List<long> uids, PendingOrderState state);

        /// <summary>
        /// Takes the whole list of sale guiders for a single order.
        /// </summary>
        bool UpdatePendinOrderSaleGuider(long orderUid, List<SaleGuider> saleGuiderList);

        List<PendingOrder> GetPendinOrderByTableStatusGroupUids(List<long> tableStatusGroupUids);

        List<PendingOrderExtend> GetPendinOrderExtendByTableStatusGroupUid(long tableStatusGroupUid);

        IEnumerable<long> GetPendingOrderUids();

        IEnumerable<PendingOrderPaymentForTableDisplay> GetPendingOrderPaymentsByPendingOrerUids(IEnumerable<long> pendingOrderUids);

    }
}
