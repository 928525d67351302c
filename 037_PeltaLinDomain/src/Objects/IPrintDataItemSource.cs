/*
 * Declares a print data source with three nullable totals and an adapter interface whose single
 * method returns one.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IPrintDataItemAdapter
    {
        IPrintDataItemSource GetPrintDataItemSource();
    }

    public interface IPrintDataItemSource
    {
        decimal? TotalBusiDiscountMoney { get; }
        decimal? TotalBusiMoney { get; }
        decimal? TotalBusiPrice { get; }
    }
}
