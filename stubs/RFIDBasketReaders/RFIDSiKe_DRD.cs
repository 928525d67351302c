// Stand-in for the RFID读写器(DRD) driver (PeltaLin.ExtDeviceModule.Devices.RFIDSiKe_DRD), held in no part:
// the reader hardware and its vendor library cannot be had. It holds only the members the 030 ModuleMains
// call; every device operation reports that the reader is not available and reads no tags.
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;

namespace PeltaLin.ExtDeviceModule.Devices
{
    public class RFIDSiKe_DRD : IDisposable
    {
        private const string NotAvailable = "RFID读写器(DRD)不可用";
        private static readonly RFIDSiKe_DRD current = new RFIDSiKe_DRD();

        public static RFIDSiKe_DRD Current { get { return current; } }

        /// <summary>Tags read by the last ReadRFIDLabel: tag key -> the reads of that key.</summary>
        public Dictionary<string, List<string>> RFIDDic { get; private set; }

        public Action<ExtDeviceModuleEventArgs> RFIDBasketDataAction { get; set; }

        public void ConnectWithoutMsg()
        {
            string message;
            ConnectWithoutMsg(out message);
        }

        public void ConnectWithoutMsg(out string message) { message = NotAvailable; }

        public void ReadRFIDLabel(out string message)
        {
            RFIDDic = null;
            message = NotAvailable;
        }

        public void ReadRFIDLabelContinue(out string message) { message = NotAvailable; }

        /// <summary>The 030 ExtDevice ModuleMain's call (not inverting / only reading); the reader is not available.</summary>
        public void ReadRFIDLabelContinue(bool notInvert, bool onlyRead, out string message) { message = NotAvailable; }

        public void StopReadRFIDLabel(out string message) { message = NotAvailable; }

        public bool WriteRFIDLabel(List<RFIDUsedlog> logs, out string message)
        {
            message = NotAvailable;
            return false;
        }

        public void Dispose()
        {
            RFIDDic = null;
            RFIDBasketDataAction = null;
        }
    }
}
