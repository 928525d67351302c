/*
 * Reads restaurant tables, queued open-table rules, and links between products and tables.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories
{
    public interface IRestaurantTableRepository
    {
        /// <summary>
        /// Returns one table for a long uid.
        /// </summary>
        RestaurantTable GetRestaurantTableByUId(long uId);

        /// <summary>
        /// 获取餐桌基础信息 
        /// 过滤锁台和已删除的
        /// </summary>
        /// <returns></returns>
        IEnumerable<RestaurantTable> GetRanges();

        /// <summary>
        /// areaUids is a params array, so a call with only tableType is legal and passes an empty
        /// array.
        /// </summary>
        IEnumerable<RestaurantTable> GetRanges(int tableType, params long[] areaUids);

        /// <summary>
        /// Same parameters as the overload above, including the params area uids.
        /// </summary>
        IEnumerable<RestaurantTable> GetRangesByAreaSort(int tableType, params long[] areaUids);

        /// <summary>
        /// 获取所有排队开台规则和绑定产品(数据源  未处理时的基础数据)
        /// </summary>
        /// <returns></returns>
        List<RestaurantOpenTableRuleDTO> GetRestaurantOpenTableRules();


        /// <summary>
        /// 根据餐桌获取所有排队开台规则和绑定产品(数据源  未处理时的基础数据) tableUid=0 表示获取不区分餐桌的排队开台设置
        /// </summary>
        /// <returns></returns>
        List<RestaurantOpenTableRuleDTO> GetRestaurantOpenTableRulesByTableUid(long tableUid);


        /// <summary>
        /// 判断是否存在绑定餐桌的排队开台规则餐桌
        /// </summary>
        /// <returns></returns>
        bool IsExistQueueTableRuleItemRelate(long tableUid);

        /// <summary>
        /// GetRanges has three overloads. A call with no arguments binds to the first, and a single
        /// int argument binds to the tableType overload, because the sequence overload cannot take
        /// an int.
        /// </summary>
        IEnumerable<RestaurantTable> GetRanges(IEnumerable<long> tableUids);
        /// <summary>
        /// Takes an int userId and a list of table uids and returns a dictionary from a long key to
        /// a string.
        /// </summary>
        Dictionary<long, string> GetTableName(int userId, List<long> tableUids);

        /// <summary>
        /// 获取所有推送产品-餐桌关联关系
        /// 未删除
        /// </summary>
        /// <returns></returns>
        IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTables();


        /// <summary>
        /// 根据餐桌获取所有推送产品-餐桌关联关系
        /// 未删除
        /// </summary>
        /// <returns></returns>
        IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTablesByTableUid(long tableUid);

        /// <summary>
        /// 根据产品获取所有推送产品-餐桌关联关系
        /// 未删除
        /// </summary>
        /// <returns></returns>
        IEnumerable<ProductRestaurantTable> GetAllProductRestaurantTablesByProductUids(IEnumerable<long> productUids);
    }
}
