/*
 * Declares uploading a list of products for electronic price tags, with a boolean result.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Services
{
    public interface IElectronicPriceTagServices : IBaseServices
    {
        /// <summary>
        /// 上传商品
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        bool UpdateProduct(List<Product> items);
    }
}
