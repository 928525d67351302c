using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Semi-finished goods with shelf life in seconds, plus notices and sale-off lists.
    /// </summary>
    public interface ISemiFinishedProductRepository
    {
        /// <summary>
        /// 获取保质期（秒数）
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        int? GetShelfLifeByUid(long uid);

        /// <summary>
        /// 查询半成品信息
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        SemiFinishedProduct GetSemiFinishedProductByUid(long uid);

        /// <summary>
        /// 根据商品Uid集合查，若在列表中，则先把原记录删再添加新记录
        /// </summary>
        /// <param name="productOrderAppointmentNotice"></param>
        /// <returns></returns>
        bool AddSemiFinishedProductNotice(SemiFinishedProductNotice productOrderAppointmentNotice);

        /// <summary>
        /// 获取所有未提醒的商品集合
        /// </summary>
        /// <returns></returns>
        List<SemiFinishedProductNotice> GetSemiFinishedProductNotices();

        /// <summary>
        /// 批量设置商品已提醒
        /// </summary>
        /// <param name="lstProductUId"></param>
        /// <returns></returns>
        bool SemiFinishedProductNoticed(List<long> lstProductUId);

        /// <summary>
        /// 批量设置商品更改提醒时间
        /// </summary>
        /// <param name="lstProductUId"></param>
        /// <returns></returns>
        bool SemiFinishedProductChangeNoticeTime(List<long> lstProductUId);

        /// <summary>
        /// 批量删除预约单通知
        /// </summary>
        /// <param name="lstProductUId"></param>
        /// <returns></returns>
        bool DeleteSemiFinishedProductNotice(long lstProductUId);

        /// <summary>
        /// 通过商品uid 查询出发通知的记录
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        SemiFinishedProductNotice GetSemiFinishedProductNoticeByUid(long uid);

        /// <summary>
        /// Sale-off list of semi-finished goods; the clear and add methods below reset and refill
        /// it.
        /// </summary>
        List<SemiFinishedSaleOff> GetSemiFinishedSaleOffs();

        bool ClearSemiFinishedSaleOff();

        SemiFinishedSaleOff GetSemiFinishedSaleOffByUid(long uid);

        /// <summary>
        /// The list holds the uids to be marked as sold off.
        /// </summary>
        bool AddSemiFinishedSaleOffs(List<long> semiFinishedSaleOffUId);
    }
}
