/*
 * Price change modes; Normal is zero, so an unset value reads Normal.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ProductPriceChangeMode
    {
        Normal = 0,

        DisableEntireDiscount = 1,

        IsCurrent = 2
    }
}
