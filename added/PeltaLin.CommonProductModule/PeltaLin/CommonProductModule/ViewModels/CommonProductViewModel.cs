using PeltaLin.Core;

namespace PeltaLin.CommonProductModule.ViewModels
{
    /// <summary>
    /// The common-product page's view model; the page loads its categories through
    /// CategoryViewModel.InitData when it is shown.
    /// </summary>
    public class CommonProductViewModel : Bindable
    {
        public CommonProductViewModel()
        {
            this.CategoryViewModel = new CategoryViewModel();
        }

        public CategoryViewModel CategoryViewModel { get; private set; }
    }
}
