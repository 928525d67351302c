/*
 * Builds the cashier login window: a MainPage hosting a CashierLoginPage, both bound to one
 * CashierLoginViewModel whose close callback is the main page's Close.
 */
using PeltaLin.CashierManagerModule.ViewModels;
using PeltaLin.CashierManagerModule.Views;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.CashierManagerModule
{
	public class UserViewController
	{
        public static void ShowLoginView(RequestCashierLoginEventArgs args)
        {
            MainPage mainPage = new MainPage();
            CashierLoginPage cashierLoginPage = new CashierLoginPage();
            var viewModel = new CashierLoginViewModel(mainPage.Close);
            // The four login options are copied from args only when the running executable name
            // contains "postouch.exe", compared in lowercase. A null option falls back to false
            // for industry switching and true for the other three. For any other executable, the
            // view model keeps its own defaults.
            if(!string.IsNullOrEmpty(PosClientContext.ApplicationExeFileName) && PosClientContext.ApplicationExeFileName.ToLower()?.Contains("postouch.exe") == true)
            {
                viewModel.EnableSwitchIndustry = args.EnableSwitchIndustry ?? false;
                viewModel.EnableOpenSystemLog = args.EnableOpenSystemLog ?? true;
                viewModel.EnableOpenHangOverRecord = args.EnableOpenHangOverRecord ?? true;
                viewModel.EnableAddBackOfficeShortcut = args.EnableAddBackOfficeShortcut ?? true;
            }
            cashierLoginPage.SetData(viewModel);
            mainPage.DataContext = viewModel;
            mainPage.LoadContent(cashierLoginPage);
            mainPage.Show();
        }
	}
}
