namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A sold line as the print templates read it (IPrintDataItemAdapter): a ticket line carries
    /// no business totals of its own, so the templates work its amounts out from its prices.
    /// The guider loaded for the line (SdkGuider) is kept beside its product (SdkProduct).
    /// </summary>
    public partial class TicketItem : IPrintDataItemAdapter
    {
        public IPrintDataItemSource GetPrintDataItemSource()
        {
            return new PrintDataItemSource();
        }

        /// <summary>The guider of the line, looked up by the caller (the cashier label prints its name).</summary>
        [Newtonsoft.Json.JsonIgnore]
        public Guider SdkGuider { get; set; }
    }
}
