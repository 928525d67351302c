/*
 * Pairs one beverage deposit order DTO with the fields inherited from the base API model.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class AddBeverageDepositOrderRequestModel : BaseApiModel
    {
        public BeverageDepositOrderDto dto { get; set; }
    }
}
