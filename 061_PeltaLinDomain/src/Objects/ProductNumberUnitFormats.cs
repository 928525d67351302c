/*
 * Has a single member, Default, equal to zero, which is the type's default value.
 */
namespace PeltaLin.Domain.Objects
{
    public enum ProductNumberUnitFormats
    {
        Default = 0,
    }
}
