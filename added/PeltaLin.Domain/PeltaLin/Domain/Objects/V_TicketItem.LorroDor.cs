using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    public partial class V_TicketItem
    {
        /// <summary>
        /// The tables' order lines a line of a linked-table group's merged ticket stands for (one per line of
        /// each table's held order); null on other lines.
        /// </summary>
        public List<LorroDorInfo> LorroDorInfos { get; set; }
    }
}
