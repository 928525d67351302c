/*
 * Defines pack and unpack operations that report success and an out message.
 */
namespace PosTouch._Model
{
    public interface IPackageProductInput
    {
        bool OnPack(PeltaLin.Domain.Objects.ShoppingcartCheckoutMode shoppingcartCheckoutMode, out string msg);
        bool OnUnpack(out string msg);
    }
}
