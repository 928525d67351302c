/*
 * Exposes an object's print data as an IPrintDataSource through one call.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IPrintDataAdapter
    {
        IPrintDataSource GetPrintSource();
    }
}
