namespace PosTouch.ViewModels.Customers.CustomerLevel
{
    /// <summary>
    /// The member levels screen (CustomerLevelPage, shown in CustomerLevelLayout); the page and its layout use no
    /// member of it.
    /// </summary>
    public class CustomerLevelViewModel : BaseWinFormViewModel<CustomerLevelViewModel>
    {
    }
}
