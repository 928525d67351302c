/*
 * Declares sending a convertible kitchen order to the KDS, with a boolean result.
 */
namespace PeltaLin.Domain.Services
{
    using PeltaLin.Domain.Objects;
    using PeltaLin.Infrastructure;

    public interface IKitchenServices
    {
        bool SendOrderToKDS(IConvertibleObject<KitchenOrder> order);
    }
}
