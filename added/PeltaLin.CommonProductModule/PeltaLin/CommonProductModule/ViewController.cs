using PeltaLin.CommonProductModule.ViewModels;
using PeltaLin.CommonProductModule.Views;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CommonProductModule
{
    /// <summary>
    /// Opens the module's common-product page (shaped like the other modules' view controllers).
    /// Args keeps the open request, whose Width picks the page's columns and page size.
    /// </summary>
    internal class ViewController
    {
        public CommonProductModuleArgs Args { get; private set; }

        internal void OpenCommonProductView(CommonProductModuleArgs args)
        {
            this.Args = args;
            NavigationWindowService.ShowDialogWindow(new CommonProductPage() { DataContext = new CommonProductViewModel() }, args);
        }
    }
}
