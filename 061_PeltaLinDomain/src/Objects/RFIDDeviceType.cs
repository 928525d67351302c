/*
 * RFID device kinds; only YCD_RFID, with value 1, exists, so zero matches none.
 */
namespace PeltaLin.Domain.Objects
{
    public enum RFIDDeviceType
    {
        YCD_RFID = 1
    }
}
