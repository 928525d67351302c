/*
 * Price-with-unit formats; the sole member, Default, is zero, the type's default value.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ProductPriceWithUnitFormats
    {
        Default = 0
    }
}
