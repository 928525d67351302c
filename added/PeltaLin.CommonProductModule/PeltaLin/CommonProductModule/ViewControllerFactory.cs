using PeltaLin.CommonProductModule.ViewModels;
using PeltaLin.CommonProductModule.Views;
using PeltaLin.Domain.Events;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CommonProductModule
{
    /// <summary>
    /// Opens the 常点商品 page. Written from its callers (held in no part): ModuleMain calls
    /// Create().OpenCommonProductView(args); the item view models size themselves by
    /// Current.Args.Width while the page is open.
    /// </summary>
    public class ViewControllerFactory
    {
        public static ViewControllerFactory Current { get; private set; }

        public CommonProductModuleArgs Args { get; private set; }

        public static ViewControllerFactory Create()
        {
            return new ViewControllerFactory();
        }

        public void OpenCommonProductView(CommonProductModuleArgs args)
        {
            // Current is set before the view models are built, because their page sizes read it.
            this.Args = args;
            Current = this;
            try
            {
                INavigationWindowService windowService;
                NavigationWindowService.ShowDialogWindow(new CommonProductPage { DataContext = new CommonProductViewModel() }, args, out windowService);
            }
            finally
            {
                Current = null;
            }
        }
    }
}
