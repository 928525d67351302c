namespace PosTouch.ViewModels.Payments
{
    /// <summary>
    /// A request the store-order payment sends after its submit (the context's behindHttps list,
    /// emptied when a submit fails); nothing in the parts fills the list.
    /// </summary>
    public class HttpDataProvider
    {
    }
}
