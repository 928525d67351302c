// Stand-in for the contact IC card reader/writer driver (PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments.MWIC_32CardDevice),
// held in no part: the card writer hardware and its vendor library cannot be had. It holds only what the
// card number command (061 ReadNumberCommand) maps; reading and writing a card report that the device
// cannot be connected, which the write card window shows and counts.
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public class MWIC_32CardDevice : ICardDevice
    {
        public string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            msg = WinsCardDevice.NotConnected;
            return string.Empty;
        }

        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            msg = WinsCardDevice.NotConnected;
            return false;
        }

        public void Dispose()
        {
        }
    }
}
