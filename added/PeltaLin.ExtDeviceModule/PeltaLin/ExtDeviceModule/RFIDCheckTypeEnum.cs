namespace PeltaLin.ExtDeviceModule
{
    /// <summary>
    /// RFIDUsedlog.RFIDCheckType of the RFID write-off window's records: a written-off tag is kept
    /// (RFIDUsedlogRepository.Clear keeps type 2 past 15 days), a re-added tag clears its record
    /// (RFIDUsedlogRepository.Use deletes the tag's rows for type 3).
    /// </summary>
    public enum RFIDCheckTypeEnum
    {
        WriteOff = 2,
        Add = 3,
    }
}
