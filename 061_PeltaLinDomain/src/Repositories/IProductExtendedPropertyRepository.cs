using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// Timed-price and sale settings of a product; the repository is also ICacheable.
    /// </summary>
    public interface IProductExtendedPropertyRepository : ICacheable
    {
        /// <summary>
        /// 定时价格是否允许当前价
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        bool GetPriceChangeModeIsCurrent(long productUId);

        /// <summary>
        /// 通过商品Uid获取禁售时间段
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        bool GetPriceChangeModeIsDisable(long productUId);

        /// <summary>
        /// 获取定时商品信息
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        V_TimingProduct GetTimingProduct(long productUId);
    }
}
