/*
 * Holds a service-fee state code and its original fee amount.
 */
namespace PosTouch
{
    public class ServiceFeeInfo
    {
        public int ServiceFeeState { get; set; }
        public decimal OriServiceFee { get; set; }
    }
}
