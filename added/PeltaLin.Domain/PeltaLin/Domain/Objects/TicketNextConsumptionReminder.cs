using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class TicketNextConsumptionReminder
    {
    }
}
