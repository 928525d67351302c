using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Settings.Config
{
    /// <summary>
    /// One ticket printer of the account (a ClientPrinter) as TicketPrintSettingForCloudPage edits
    /// and tests it: NewAddress is the address being edited, committed to Address on confirm.
    /// PrintMode is the printer's PrintModeEnum value (0 network, 2 driver, 3 USB).
    /// </summary>
    public class TicketPrintDeviceItemViewModel : Bindable
    {
        private string newAddress;

        public TicketPrintDeviceItemViewModel(ClientPrinter clientPrinter)
        {
            ClientPrinter = clientPrinter ?? new ClientPrinter();
            newAddress = ClientPrinter.address;
        }

        public ClientPrinter ClientPrinter { get; private set; }

        public string Address
        {
            get { return ClientPrinter.address; }
            set
            {
                ClientPrinter.address = value;
                RaiseNotifyPropertyChanged("Address");
                RaiseNotifyPropertyChanged("AddressOrDrivePrintName");
            }
        }

        public string NewAddress
        {
            get { return newAddress; }
            set { newAddress = value; RaiseNotifyPropertyChanged("NewAddress"); }
        }

        public int PrintMode => (int)ClientPrinter.printMode;

        public string DrivePrintName => ClientPrinter.drivePrintName;

        public string UsbPrintRegistryKey => ClientPrinter.usbPrintRegistryKey;

        /// <summary>
        /// The driver printer's name for a driver printer, the address otherwise.
        /// </summary>
        public string AddressOrDrivePrintName => ClientPrinter.printMode == PrintModeEnum.DrivePrint ? DrivePrintName : Address;
    }
}
