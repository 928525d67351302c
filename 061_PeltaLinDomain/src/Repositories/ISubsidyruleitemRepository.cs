using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Storage for the items of a subsidy rule. Ids are nullable, as for rules. AddOrReplace covers
    /// both insert and overwrite. GetPage takes an offset and page size and reports the total count
    /// through recordCount. Items can also be loaded by the uId of the rule they belong to.
    /// </summary>
    public interface ISubsidyruleitemRepository
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool Add(Subsidyruleitem entity);

        /// <summary>
        /// 新增或替换
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool AddOrReplace(Subsidyruleitem entity);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool Update(Subsidyruleitem entity);

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        bool Delete(long? id);

        /// <summary>
        /// 根据ID获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Subsidyruleitem GetById(long? id);

        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        List<Subsidyruleitem> GetAll();

        /// <summary>
         /// 分页查询
         /// </summary>
         /// <param name="offsetSize">偏移量</param>
         /// <param name="pageSize">每页显示数量</param>
         /// <param name="recordCount">数据总数</param>
         /// <returns>分页数据集</returns>
        List<Subsidyruleitem> GetPage(int offsetSize,int pageSize, out int recordCount);

        /// <summary>
        /// Returns all items belonging to the rule with the given uId.
        /// </summary>
        List<Subsidyruleitem> GetByRuleUid(long ruleUid);
    }
}
