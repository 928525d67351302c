/*
 * Operations that record a user reason, with implicit values 0, 1 and 2.
 */
namespace PeltaLin.Domain.Objects
{
  public enum UserOperationReasonType
  {
    Refund,
    CancelOrder,
    Give,
  }
}
