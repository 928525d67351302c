namespace PeltaLin.Domain.Objects
{
    public partial class QueryAttachedInfoRequestModel
    {
        /// <summary>
        /// 1: the answer carries the member's ticket amount of this month (the member details ask for it).
        /// </summary>
        public int needThisMonthTicketAmount { get; set; }
    }
}
