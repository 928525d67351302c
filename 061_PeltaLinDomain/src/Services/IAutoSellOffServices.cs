/*
 * Declares a single AutoSellOff call that takes no arguments and returns nothing.
 */
namespace PeltaLin.Domain.Services
{
    public interface IAutoSellOffServices
    {
        void AutoSellOff();
    }
}
