/*
 * Plain carrier of one service fee: its uid, name, type and state, plus an original amount and a
 * current amount. It has no row factory of its own.
 */
using Newtonsoft.Json;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    public class ServiceFeeInfo
    {
        public int ServiceFeeState { get; set; }
        public decimal OriServiceFee { get; set; }
        public decimal ServiceFee { get; set; }
        public long ServiceFeeUid { get; set; }
        public string ServiceFeeName { get; set; }
        public int ServiceFeeType { get; set; }
    }
}
