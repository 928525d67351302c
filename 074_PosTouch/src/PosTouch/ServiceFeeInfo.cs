/*
 * Carries an integer service fee state and a decimal fee amount.
 */
namespace PosTouch
{
   public class ServiceFeeInfo
    {
       public int ServiceFeeState{ get; set; }
       public decimal OriServiceFee { get; set; }
    }
}
