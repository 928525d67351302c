using PeltaLin.Core;

namespace PosTouch.ViewModels.Products.ProductPackageViewModel
{
    /// <summary>
    /// The pack/unpack choice of a case product (ProductPackagePage): unpacking a case into its
    /// loose items (Package) or assembling loose items into a case (Assemble); unpacking first.
    /// </summary>
    public class ProductPackageViewModel : BaseWinFormViewModel<ProductPackageViewModel>
    {
        private PackageAssembleType productPackageAssembleType = PackageAssembleType.Package;

        public PackageAssembleType ProductPackageAssembleType
        {
            get { return productPackageAssembleType; }
            set
            {
                productPackageAssembleType = value;
                NotifyPropertyChanged(o => o.ProductPackageAssembleType);
            }
        }

        /// <summary>
        /// Takes the mode given as the parameter (a PackageAssembleType).
        /// </summary>
        public IViewCommand ProductPackageAssembleTypeCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (obj is PackageAssembleType)
                    {
                        ProductPackageAssembleType = (PackageAssembleType)obj;
                    }
                });
            }
        }
    }
}
