using PeltaLin.Infrastructure.Attributes;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 进销存生产方式
    /// </summary>
    public enum ProductDataSourceTypeEnum
    {
        /// <summary>
        /// 普通
        /// </summary>
        Normal = 1,
        /// <summary>
        /// AI零售
        /// </summary>
        AIScan = 2,
        // Members the product module's AI selectors name (053): a product the user picked from the recognised list, or from the fresh category list.
        User = 3,
        FreshCategory = 4,
    }
}
