namespace PeltaLin.Domain.Objects
{
    public class V_TicketItem
    {
    }
}
