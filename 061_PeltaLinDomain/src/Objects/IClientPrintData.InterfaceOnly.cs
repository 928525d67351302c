/*
 * Print data that reports its own print type as a string.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IClientPrintData
    {
        string GetPrintTypeInfo();
    }
}
