/*
 * Declares one parameterless member, AutoCost, returning a boolean.
 */
namespace PeltaLin.PaymentModule
{
    public interface IAutoCostPayment
    {
        bool AutoCost();
    }
}
