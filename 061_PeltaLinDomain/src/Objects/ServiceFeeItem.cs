/*
 * Holds one named entry with an id and a service fee amount.
 */
namespace PeltaLin.Domain.Objects
{
    public class ServiceFeeItem
    {
        public long Uid { get; set; }
        public string Name{get;set;}
        public decimal ServiceFee { get; set; }
    }
}
