namespace PosTouch.P
{
    /// <summary>
    /// The print types of a kitchen printer's rule for online (takeaway) orders: one ticket per dish,
    /// per category, or all dishes merged on one takeaway ticket; other values print one ticket per order.
    /// </summary>
    public enum WaiMaiPreCheckoutPrintType
    {
        OneItemOneTicket = 1,
        CategoryTicket = 3,
        WaiMai = 4
    }
}
