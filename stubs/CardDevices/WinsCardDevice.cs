// Stand-in for the PC/SC card reader driver (PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments.WinsCardDevice),
// held in no part: the reader hardware and its driver cannot be had. It holds only what the card number
// command (061 ReadNumberCommand) maps; reading and writing report that the reader cannot be connected.
namespace PeltaLin.POSExternalDeviceServiceFramework.CardDevices.Equipments
{
    public class WinsCardDevice : ICardDevice
    {
        internal const string NotConnected = "未能连接到设备（读卡器驱动不可用）";

        public string ReadNumber(out string msg, CardDeviceSetting setting)
        {
            msg = NotConnected;
            return string.Empty;
        }

        public bool WriteNumber(out string msg, CardDeviceSetting setting, string inputNumber)
        {
            msg = NotConnected;
            return false;
        }

        public void Dispose()
        {
        }
    }
}
