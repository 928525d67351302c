namespace PeltaLin.ProductModule.ViewModels.SellOff
{
    /// <summary>
    /// The sell-off screens' shared holder: their log goes through SellOffViewModel.SellOffLogger
    /// (the module's sell-off logger, messages prefixed "ProductModule_SellOff").
    /// </summary>
    internal static class SellOffViewModel
    {
        internal class SellOffLogger : PeltaLin.ProductModule.SellOffLogger
        {
        }
    }
}
