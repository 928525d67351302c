using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 电子价签服务
    /// </summary>
    public interface IElectronicPriceTagServices : IBaseServices
    {
        /// <summary>
        ///  更新商品
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        bool UpdateProduct(List<Product> items);
    }
}
