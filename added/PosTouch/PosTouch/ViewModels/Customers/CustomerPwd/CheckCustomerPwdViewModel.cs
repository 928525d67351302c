namespace PosTouch.ViewModels.Customers.CustomerPwd
{
    /// <summary>
    /// The member-password check dialog (CheckCustomerPwdPage / CheckCustomerPwdView); the view binds it, no member of it is read in any part.
    /// </summary>
    public class CheckCustomerPwdViewModel : BaseWinFormViewModel<CheckCustomerPwdViewModel>
    {
    }
}
