namespace PosTouch.ViewModels.Customers
{
    /// <summary>
    /// The detail tab of the member panel; TabControlTemplateSelector picks the detail template for it.
    /// </summary>
    public class CustomerDetectDetailViewModel : BaseWinFormViewModel<CustomerDetectDetailViewModel>
    {
    }
}
