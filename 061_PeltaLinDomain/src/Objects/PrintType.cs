namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The only member starts at 1, so 0 matches nothing.
    /// </summary>
    public enum PrintType
    {
        CashierTicket = 1
    }
}
