namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        /// <summary>Whether the line sells a case (boxed) product; its ticket line carries it as IsCaseProduct.</summary>
        public bool IsCaseProduct { get; set; }

        /// <summary>Whether the line comes from a pet diagnosis order; its ticket line carries it.</summary>
        public bool IsPetDiagnosisOrderItem { get; set; }
    }
}
