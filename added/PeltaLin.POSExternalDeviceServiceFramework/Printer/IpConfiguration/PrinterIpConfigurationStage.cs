namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.IpConfiguration
{
    /// <summary>
    /// Stage of a printer IP change that NetworkPrinterIpConfigurator.StatusChanged reports.
    /// </summary>
    public enum PrinterIpConfigurationStage
    {
        TestingConnection,
        ConfiguringAdapter,
        SendingCommand,
        ConfigurationFailed,
        ConfigurationSuccessful,
    }
}
