
/*
 * Package (1) or assemble (2) type; the default value 0 names neither.
 */
namespace PosTouch.ViewModels.Products.ProductPackageViewModel
{
    public enum PackageAssembleType
    {
        Package = 1,
        Assemble = 2
    }
}
