using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Category queries. The paged overloads return one page and give the total row count through
    /// an out parameter, so callers can size their pager.
    /// </summary>
    public interface ICategoryRepository
    {
        /// <summary>
        /// Returns only the direct children of parentID within one big category type.
        /// </summary>
        IEnumerable<Category> GetCategoryList(BigCategoryType bigCategory, int parentID);

        IEnumerable<Category> GetALLCategoryList(BigCategoryType bigCategory, bool isLoadChildCategory);

        IEnumerable<Category> GetALLCategoryListForAppointment();

        /// <summary>
        /// 获取一定数目的分类列表
        /// </summary>
        /// <param name="loadChild">是否加载子分类</param>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesWithPage(bool loadChild, int offsetSize, int pageSize, bool hideFromClientEnable, out int recordCount, bool limitProductAuth = false, long tableUid = 0L);

        /// <summary>
        /// 获取一定数目的分类列表
        /// </summary>
        /// <param name="parentId">父分类id</param>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesWithPage(long parentId, int offsetSize, int pageSize, bool hideFromClientEnable, out int recordCount, bool limitProductAuth = false, long tableUid = 0L);

        /// <summary>
        /// 根据搜索条件获取一定数目的分类列表
        /// </summary>
        /// <param name="offsetSize"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesWithPage(SearchCategoryOptions searchCategoryOptions, int offsetSize, int pageSize, out int recordCount);


        /// <summary>
        /// 根据号牌类型获取一定数目的分类列表
        /// </summary>
        /// <param name="offsetSize"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesWithPageByCategoryType(bool loadChild, int bigCategoryType, int offsetSize, int pageSize, out int recordCount);

        /// <summary>
        /// 根据座位区域获取一定数目的分类列表
        /// </summary>
        /// <param name="offsetSize"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IEnumerable<Category> GetProductSeparableCategoriesWithPage(bool loadChild, int offsetSize, int pageSize, out int recordCount);

        /// <summary>
        /// 根据uid获取分类
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        Category GetCategoryByUid(long uid);
        /// <summary>
        /// 根据分类名称获取分类信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        Category GetCategoryByName(string name);
        /// <summary>
        /// 获取所有分类
        /// </summary>
        /// <returns></returns>
        IEnumerable<Category> GetALLCategorys();
        /// <summary>
        /// 根据分类的Uid获取分类列表
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesByUids(params long[] uid);

        /// <summary>
        /// 根据分类的Uid获取分类列表(并保证与Uid的顺序相同）
        /// </summary>
        /// <param name="uids"></param>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesWithOrderByUids(params long[] uids);

        /// <summary>
        /// 加载分类（用于商品标签打印）
        /// </summary>
        /// <returns></returns>
        IEnumerable<Category> GetCategoriesForLabelPrint(long? parentId, bool hideFromClientEnable);
        /// <summary>
        /// 检查多规格或者属性菜
        /// </summary>
        /// <param name="uIds"></param>
        /// <returns></returns>
        IEnumerable<long> CheckCategoryOptionByUId(long[] uIds);

        /// <summary>
        /// The isLevel flag changes how the given category Uids are expanded.
        /// </summary>
        IEnumerable<Category> GetALLCategorysForCommonProduct(long[] categories, bool isLevel);

        CategoryPrinter GetCategoryPrinter(long categoryUid);

        /// <summary>
        /// Returns the category Uids that belong to one period-time menu.
        /// </summary>
        IEnumerable<long> GetPeriodTimeCategoryUids(long periodTimeMenuUid);
    }
}
