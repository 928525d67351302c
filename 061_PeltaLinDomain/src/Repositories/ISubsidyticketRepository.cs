using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Storage for subsidy records tied to sales tickets. Ids are plain long values here, not
    /// nullable. AddOrReplace covers both insert and overwrite. GetPage takes an offset and page
    /// size and reports the total count through recordCount.
    /// </summary>
    public interface ISubsidyticketRepository
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool Add(Subsidyticket entity);

        /// <summary>
        /// 新增或替换
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool AddOrReplace(Subsidyticket entity);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool Update(Subsidyticket entity);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool Delete(long id);

        /// <summary>
        /// 根据ID获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Subsidyticket GetById(long id);

        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        List<Subsidyticket> GetAll();

        /// <summary>
        /// 分页查询
        /// </summary>
        /// <param name="offsetSize">偏移量</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="recordCount">数据总数</param>
        /// <returns>分页数据集</returns>
        List<Subsidyticket> GetPage(int offsetSize, int pageSize, out int recordCount);

        /// <summary>
        /// Returns all subsidy records for the given ticket uId; a ticket may have several.
        /// </summary>
        List<Subsidyticket> GetByTicketUid(long ticketUid);
    }
}
