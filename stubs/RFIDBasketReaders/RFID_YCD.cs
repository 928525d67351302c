// Stand-in for the YCD RFID reader driver the fast-food till reads pick-up codes with
// (PeltaLin.ExtDeviceModule.Devices.RFID_YCD), held in no part: the reader hardware and its vendor
// library cannot be had. It holds only the members the 030 ModuleMain calls; connecting reports
// that the reader is not available and no tag is ever read (the callbacks are never called).
using System;

namespace PeltaLin.ExtDeviceModule.Devices
{
    public class RFID_YCD : IDisposable
    {
        private const string NotAvailable = "RFID读写器(YCD)不可用";
        private static readonly RFID_YCD current = new RFID_YCD();

        public static RFID_YCD Current { get { return current; } }

        /// <summary>Called with each tag read (never: no reader).</summary>
        public Action<object> RFIDDataCallBackAction { get; set; }

        /// <summary>Called with each tag read on the settings page (never: no reader).</summary>
        public Action<object> SettingRFIDDataCallBackAction { get; set; }

        /// <summary>Whether the reading timer runs.</summary>
        public bool IsTimerEnabled { get; private set; }

        public void ConnectMsg(out string message) { message = NotAvailable; }

        public void ReadRFIDTag() { }

        public void EnabledTimer() { IsTimerEnabled = true; }

        public void DisableTimer() { IsTimerEnabled = false; }

        public void Dispose()
        {
            IsTimerEnabled = false;
            RFIDDataCallBackAction = null;
            SettingRFIDDataCallBackAction = null;
        }
    }
}
