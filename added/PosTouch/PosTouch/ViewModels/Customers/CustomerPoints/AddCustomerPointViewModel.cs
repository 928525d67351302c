namespace PosTouch.ViewModels.Customers.CustomerPoints
{
    /// <summary>
    /// Adding points to a member (AddCustomerPointView); the view uses no member of it.
    /// </summary>
    public class AddCustomerPointViewModel : BaseWinFormViewModel<AddCustomerPointViewModel>
    {
    }

    /// <summary>
    /// The points notice box (PointsMessageBox); the view uses no member of it.
    /// </summary>
    public class PointsMessageBoxViewModel : BaseWinFormViewModel<PointsMessageBoxViewModel>
    {
    }
}
