using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 营销员服务
    /// </summary>
    public interface IGuiderServices
    {
        /// <summary>
        /// 将营销员信息转换为轻量级营销员
        /// </summary>
        /// <param name="guider">营销员</param>
        /// <returns>轻量级营销员</returns>
        SaleGuider ConverGuiderToSaleGuider(Guider guider);
    }
}
