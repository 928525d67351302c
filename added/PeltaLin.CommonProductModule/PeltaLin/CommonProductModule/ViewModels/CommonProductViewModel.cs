using PeltaLin.Core;

namespace PeltaLin.CommonProductModule.ViewModels
{
    /// <summary>
    /// DataContext of CommonProductPage (held in no part; written from the page's use): the page
    /// loads CategoryViewModel when it is shown.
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
