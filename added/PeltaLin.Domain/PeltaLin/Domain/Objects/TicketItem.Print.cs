namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A sold line as the print templates read it (IPrintDataItemAdapter): a ticket line carries
    /// no business totals of its own, so the templates work its amounts out from its prices.
    /// </summary>
    public partial class TicketItem : IPrintDataItemAdapter
    {
        public IPrintDataItemSource GetPrintDataItemSource()
        {
            return new PrintDataItemSource();
        }
    }
}
