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
    }
}
