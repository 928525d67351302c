namespace PosTouch.ViewModels
{
    /// <summary>
    /// The member search results (CustomersSearchWPFLayout, CustomerSearchResultViewForWPF); the views bind it. Its results and mini-app banner, which other screens read, come from the customer query, held in no part.
    /// </summary>
    public class CustomerDetectViewModel : BaseWinFormViewModel<CustomerDetectViewModel>
    {
    }
}
