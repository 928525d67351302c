/*
 * Converts ShoppingCard domain objects into ShoppingCardDto objects, list in and list out, with no
 * failure reporting.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IShoppingCardServices
    {
        /// <summary>
        /// 转换服务DTO
        /// </summary>
        /// <param name="shoppingCards"></param>
        /// <returns></returns>
        List<ShoppingCardDto> BuildToShoppingCardDtos(List<ShoppingCard> shoppingCards);
    }
}
