using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Table status storage. The area-based queries accept a null areaUid.
    /// </summary>
    public interface ITableStatusRepository
    {
        /// <summary>
        /// Returns every table status row without an area or state filter.
        /// </summary>
        IEnumerable<TableStatus> GetAll();
        /// <summary>
        /// Filters by optional area and by exactly one TableInStatus.
        /// </summary>
        IEnumerable<TableStatus> GetRanges(long? areaUid, TableInStatus status);
        /// <summary>
        /// Paid statuses, with the same optional area filter.
        /// </summary>
        IEnumerable<PaidTableStatus> GetPaidTableStatuses(long? areaUid);
        /// <summary>
        /// Counts keyed by a short status code. tableType defaults to 0 when omitted.
        /// </summary>
        IDictionary<short, int> GetStatusCount(long? areaUid, int tableType = 0);
        /// <summary>
        /// Returns one status for the table. GetTableStatusesByTableUid can return several for the
        /// same table.
        /// </summary>
        TableStatus GetTableStatusByTableUid(long tableUid);

        /// <summary>
        /// 根据TableStatus.uid获取TableStatus
        /// </summary>
        /// <returns></returns>
        TableStatus GetTableStatusByUid(long uid);

        /// <summary>
        /// 根据预约单uid获取TableStatus
        /// </summary>
        /// <param name="depositUid">预约单Uid</param>
        /// <returns></returns>
        TableStatus GetTableStatusByDepositUid(long depositUid);

        /// <summary>
        /// 获取桌台->多个TableStatus 用餐 结算完成
        /// </summary>
        /// <param name="tableUid"></param>
        /// <returns></returns>
        IEnumerable<TableStatus> GetTableStatusesByTableUid(long tableUid);

        /// <summary>
        /// 通过PendingOrderUid获取TableStatus
        /// </summary>
        /// <param name="pendingOrderUid"></param>
        /// <returns></returns>
        TableStatus GetTableStatusByPendingOrderUid(long pendingOrderUid);

        /// <summary>
        /// 通过超时时间检查急菜信息
        /// </summary>
        /// <param name="timeout">超时时间（单位：秒）</param>
        /// <returns></returns>
        IEnumerable<long> GetUrgentProductionTableStatusUids(double timeout);

        /// <summary>
        /// 获取所有厨房全部上桌的TableStatus
        /// </summary>
        /// <returns></returns>
        IEnumerable<long> GetAllServedTableStatusUids();

        /// <summary>
        /// 通过堂食码获取TableStatus
        /// </summary>
        /// <param name="markNo"></param>
        /// <returns></returns>
        IEnumerable<TableStatus> GetTableStatusByMarkNo(string markNo);

        /// <summary>
        /// 获得结算未卸单的TableStatus
        /// </summary>
        /// <param name="startDateTime"></param>
        /// <returns></returns>
        List<TableStatus> GetTableStatusByPaidUnload(System.DateTime startDateTime);

        /// <summary>
        /// 通过PendingOrderUid获取TableStatus
        /// </summary>
        /// <param name="pendingOrderUids"></param>
        /// <returns></returns>
        List<TableStatus> GetTableStatusByPendingOrderUids(List<long> pendingOrderUids);

        /// <summary>
        /// 更新桌台状态
        /// </summary>
        /// <param name="uids">桌台状态Id</param>
        /// <param name="status">桌台状态</param>
        /// <returns></returns>
        bool UpdateTableStatusState(List<long> uids, TableInStatus status);

        /// <summary>
        /// Checked per group uid. It answers only whether such a status exists.
        /// </summary>
        bool IsExistPrePayTableStatus(long groupUid);

        /// <summary>
        /// Returns every table status that shares the group uid.
        /// </summary>
        IEnumerable<TableStatus> GetTableStatusByGroupUid(long groupUid);

        /// <summary>
        /// Titles of all tables that share the mark number.
        /// </summary>
        IEnumerable<string> GetTitlesByMarkNo(string markNo);

        /// <summary>
        /// 连台堂食码获取T_TableStatus业务状态数量
        /// </summary>
        /// <param name="areaUid"></param>
        /// <param name="tableType"></param>
        /// <param name="markNo"></param>
        /// <returns></returns>
        IDictionary<short, int> GetStatusCountForLorroDor(long? areaUid, int tableType = 0, string markNo = "");

        /// <summary>
        /// 获取所有连台的桌台信息
        /// </summary>
        /// <returns></returns>
        IEnumerable<TableStatus> GetLorroDorTableStatuses();

        /// <summary>
        /// 每个订单上菜量
        /// </summary>
        /// <returns></returns>
        IEnumerable<ServeOfFoodCount> GetServeOfFoodCount(IEnumerable<long> pendingOrderUids);


        /// <summary>
        /// 获取团购单信息
        /// </summary>
        /// <param name="groupUid">团购UID</param>
        /// <returns>商品已点的份数</returns>
        Dictionary<long, decimal> GetOrderedProductCount(long groupUid);
    }
}
