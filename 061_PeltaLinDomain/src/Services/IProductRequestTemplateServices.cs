/*
 * Single query returning List<ProductRequestTemplate>, with no message and no filter parameters.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IProductRequestTemplateServices : IBaseServices
    {
        /// <summary>
        /// 获取下一次应该硬件提醒的补货项
        /// </summary>
        /// <returns></returns>
        List<ProductRequestTemplate> GetNextRemindProductRequests();

    }
}
