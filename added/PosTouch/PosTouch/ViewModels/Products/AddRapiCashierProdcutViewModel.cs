namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The "add a quick-cashier product" dialog (AddRapiCashierProductPage / AddRapiCashierProdcutView); the view binds it, no member of it is read in any part.
    /// </summary>
    public class AddRapiCashierProdcutViewModel : BaseWinFormViewModel<AddRapiCashierProdcutViewModel>
    {
    }
}
