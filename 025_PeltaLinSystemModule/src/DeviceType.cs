namespace PeltaLin.SystemModule
{
    /// <summary>
    /// Codes are grouped by hundreds: 1xx host, 2xx workstation, 3xx printers, 4xx display screens.
    /// The numbers are stored and recognised, so changing an existing value breaks saved records;
    /// add new members with unused codes.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Manager host.
        /// </summary>
        Host = 100,
        /// <summary>
        /// Manager workstation.
        /// </summary>
        Client_PC = 201,
        /// <summary>
        /// Printer that connect to this computer by network (IP).
        /// </summary>
        NetworkPrinter = 301,
        /// <summary>
        /// Printer that connect to this computer by setting printing drive.
        /// </summary>
        DrivePrinter = 302,
        /// <summary>
        /// Printer that connect to this computer by USB connection.
        /// </summary>
        USBPrinter = 303,
        /// <summary>
        /// Hybrid printer that connect to tablet by WIFI.
        /// </summary>
        CloudPrinter = 304,
        /// <summary>
        /// KDS Screen that connect to the host mannally.
        /// </summary>
        KDS = 401,
        /// <summary>
        /// ADS Screen that connect to the host mannally.
        /// </summary>
        ADS = 402,
    }
}
