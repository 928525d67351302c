/*
 * Extra table state kept as JSON inside TableStatus.AdditionalInfo: a print flag and a deposit.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;

namespace PeltaLin.Domain.Objects
{
    public class TableStatusAdditionalInfo
    {
        public Boolean IsPrintPreOrderTicket { get; set; }
        public decimal TableDeposit { get; set; }
    }
}
