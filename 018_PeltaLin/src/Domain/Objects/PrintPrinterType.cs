/*
 * Two printer modes, Command and Drive.
 */
namespace PeltaLin.Domain.Objects
{
    public enum PrintPrinterType
    {
        Command,
        Drive
    }
}
