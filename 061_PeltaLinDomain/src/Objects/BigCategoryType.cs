/*
 * Big category kinds: FullInOneBigCategory is zero and CourseCategory is four.
 */
namespace PeltaLin.Domain.Objects {
    public enum BigCategoryType {
        FullInOneBigCategory,
        ServiceCategory,
        ProductCategory,
        CardCategory,
        /// <summary>
        /// 课程大类
        /// </summary>
        CourseCategory
    }
}
