/*
 * Progress states of a stock-edit item: default, passed, finish.
 */
namespace PosTouch.ViewModels.ProductOffice.StockEidtDomain
{
    public enum StockEditDomainItemStatus
    {
        Default,
        Passed,
        Finish
    }
}
