/*
 * Produces the hand-over report for the cashier with the given uid.
 */
namespace PeltaLin.Domain.Services
{
    public interface IReportServices
    {
        Objects.HandOverReport GetHandOverReport(long cashierUId);
    }
}
