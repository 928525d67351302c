namespace PosTouch.ViewModels.Customers.CustomerSearch
{
    /// <summary>
    /// The member search dialog (CustomerSearchWithHistoryPage and the member search views); the views bind it. SearchKey/Search and the found customer, which other screens use, need the customer query, held in no part.
    /// </summary>
    public class CustomerSearchViewModel : BaseWinFormViewModel<CustomerSearchViewModel>
    {
    }
}
