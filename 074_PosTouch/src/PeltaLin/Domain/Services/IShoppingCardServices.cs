/*
 * Converts a list of shopping card objects into a list of their DTOs.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.Domain.Services
{
    public interface IShoppingCardServices
    {
        List<ShoppingCardDto> BuildToShoppingCardDtos(List<ShoppingCard> shoppingCards);
    }
}
