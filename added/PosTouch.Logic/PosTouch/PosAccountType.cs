namespace PosTouch
{
    /// <summary>The kind of account a receipt is printed for (TicketTemp.ActionType).</summary>
    public enum PosAccountType
    {
        MainAccount = 1
    }
}
