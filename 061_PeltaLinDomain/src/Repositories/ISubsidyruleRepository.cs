using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Storage for subsidy rules. Ids are nullable here, unlike the subsidy ticket repository,
    /// which takes plain long ids. AddOrReplace covers both insert and overwrite; the other methods
    /// report success as a bool. GetPage returns one page starting at an offset and reports the
    /// total count through recordCount.
    /// </summary>
    public interface ISubsidyruleRepository
    {
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool Add(Subsidyrule entity);

        /// <summary>
        /// 新增或替换
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool AddOrReplace(Subsidyrule entity);

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        bool Update(Subsidyrule entity);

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
        Subsidyrule GetById(long? id);

        /// <summary>
        /// 获取所有
        /// </summary>
        /// <returns></returns>
        List<Subsidyrule> GetAll();

        /// <summary>
         /// 分页查询
         /// </summary>
         /// <param name="offsetSize">偏移量</param>
         /// <param name="pageSize">每页显示数量</param>
         /// <param name="recordCount">数据总数</param>
         /// <returns>分页数据集</returns>
        List<Subsidyrule> GetPage(int offsetSize,int pageSize, out int recordCount);
    }
}
