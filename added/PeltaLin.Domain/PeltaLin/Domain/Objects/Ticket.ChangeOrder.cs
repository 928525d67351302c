namespace PeltaLin.Domain.Objects
{
    public partial class Ticket
    {
        /// <summary>The "yes" value of the ticket's 0/1 flags (Reversed, ReveredSentState, IsComplete ...).</summary>
        public const int YES = 1;

        /// <summary>The "no" value of the ticket's 0/1 flags.</summary>
        public const int NO = 0;
    }
}
