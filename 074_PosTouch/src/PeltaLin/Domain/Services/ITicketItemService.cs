/*
 * Sets the current product and changes product price for ticket items, taking untyped input that
 * implementations must inspect.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PeltaLin.Domain.Services
{
    public interface ITicketItemService
    {
        /// <summary>
        /// 外面传进来的可能是选的产品（包括商品和服务），也可能是数字（即价格），因此不强制指定形参类型
        /// </summary>
        void ChangeProductPrice(Object obj);

        /// <summary>
        /// 外面传进来的可能是选的产品（包括商品和服务），也可能是数字（即价格），因此不强制指定形参类型
        /// </summary>
        void SetCurrentProduct(Object p);
    }
}
