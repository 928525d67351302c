namespace PeltaLin.Infrastructure.Utilities
{
    /// <summary>
    /// Alphabets BaseConverter converts numbers with.
    /// </summary>
    public enum keysEnum
    {
        Bas10,
        Z35,
        baseEn,
        RFID36Keys
    }
}
