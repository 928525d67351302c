using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.JoinOccupiedTable;
using PeltaLin.Domain.Objects.PCC;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 挂单服务
    /// </summary>
    public interface IHangOrderService : IBaseServices
    {
        /// <summary>
        /// 上报自助点餐订单处理状态
        /// </summary>
        /// <param name="data"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UploadUpdateSelfServiceOrderStatus(UpdateSelfServiceOrderStatusRequestModel data, out string msg);

        /// <summary>
        /// 根据桌台号查询挂单详情
        /// </summary>
        /// <param name="tableUid"></param>
        /// <returns></returns>
        IEnumerable<HangOrderTemp> QueryHangOrderTempByTableNo(string tableUid);

        /// <summary>
        /// 桌台切换加锁解锁服务
        /// </summary>
        /// <param name="udpaterTableStateRequestModel"></param>
        /// <returns></returns>
        bool UdpaterTableState(UdpaterTableStateRequestModel udpaterTableStateRequestModel);

        /// <summary>
        /// 根据桌台号group名称查询桌台挂单信息
        /// </summary>
        /// <param name="groupUid"></param>
        /// <returns></returns>
        IEnumerable<HangOrderTemp> QueryHangOrderTempByGroupUid(long groupUid);

        /// <summary>
        /// 释放桌台锁
        /// </summary>
        /// <param name="groupUid"></param>
        /// <returns></returns>
        bool ReleasePosClientLock(long groupUid);

        /// <summary>
        /// 获取挂单详情
        /// </summary>
        /// <param name="markNos">挂单序号</param>
        /// <returns></returns>
        HangOrderDetail GetHangOrderDetail(IEnumerable<long> markNos);

        /// <summary>
        /// PCC清台
        /// </summary>
        /// <param name="emptyTableRequestModel"></param>
        /// <returns></returns>
        bool EmptyTableForPCC(EmptyTableRequestModel emptyTableRequestModel);

        /// <summary>
        /// 撤回退回
        /// </summary>
        /// <param name="returnBackItemQuantityRequestModel"></param>
        /// <returns></returns>
        bool ReturnBackItemQuantity(ReturnBackItemQuantityRequestModel returnBackItemQuantityRequestModel);

        /// <summary>
        /// 完成支付回调
        /// </summary>
        /// <param name="completePayRequestModel"></param>
        /// <returns></returns>
        bool CompletePay(CompletePayRequestModel completePayRequestModel);

        /// <summary>
        /// 查询桌台订单信息
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        IEnumerable<HangOrderTemp> QueryHangorderTempFullInfoPage(QueryHangorderTempFullInfoPageRequestModel requestModel);

        /// <summary>
        /// 删除桌台锁
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        bool DelHangOrderTempByUid(DelHangOrderTempByUidRequestModel requestModel);

        /// <summary>
        /// 删除桌台锁
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool DelHangOrderTempByUid(DelHangOrderTempByUidRequestModel requestModel, out string msg);

        /// <summary>
        /// 批量更新桌台
        /// </summary>
        /// <param name="tables"></param>
        /// <returns></returns>
        bool BatchUpdateTable(List<TableStatusData> tables, bool isFullData = true);

        /// <summary>
        /// 检查挂单host
        /// </summary>
        void CheckHostData(bool isHandover = false);

        /// <summary>
        /// Host data check for hang orders, separate from CheckHostData, which takes the handover
        /// flag.
        /// </summary>
        void CheckHangOrderHostData();

        /// <summary>
        /// 修改挂单台位号
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool UpdateTableNo(UpdateTableNoRequestModel requestModel, out string msg);

        /// <summary>
        /// 清台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool ClearTable(ClearTableRequestModel requestModel, out string msg);

        /// <summary>
        /// 保存挂单到服务器
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SaveHangOrderInOnline(SaveHangOrderInOnlineRequestModel requestModel, out string msg);

        /// <summary>
        /// 保存挂单到服务器
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool SaveHangOrderInOnlineV3(SaveHangOrderInOnlineRequestModel requestModel, out string msg);

        /// <summary>
        /// （开启扫码点餐并且门店开启已占用桌台合并功能才能使用）
        /// 加入已占用桌台
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        bool JoinOccupiedTable(JoinOccupiedTableRequestModel requestModel, out string msg);

        /// <summary>
        /// 设置临时挂单(挂单组0，座位号0)
        /// </summary>
        /// <param name="currTicket"></param>
        /// <param name="hangOrder"></param>
        /// <param name="hangOrderItems"></param>
        void SetTemporaryTicket(V_Ticket currTicket, out HangOrder hangOrder, out List<HangOrderItem> hangOrderItems);

        /// <summary>
        /// 挂单临时订单
        /// </summary>
        /// <param name="ticket"></param>
        /// <returns></returns>
        bool SetTemporaryTicket(V_Ticket ticket);
    }
}
