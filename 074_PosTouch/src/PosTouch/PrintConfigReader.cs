using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.POSExternalDeviceServiceFramework.Printer;

namespace PosTouch
{
    class PrintConfigReader : BasePrintConfigReader
    {
        /// <summary>
        /// Returns 1500 only for the ESC/POS status query while Welvebex mode is on; null leaves
        /// the timeout to the base or default behavior, and every other command is unaffected.
        /// </summary>
        public override int? ReadEscPosCommandResponseTimeout(string ipAddress, int port, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintTask task, PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.IPrintProtocol command)
        {
            if (PosClientContextWelvebex.Enabled && command is PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.EscPosReturnState)
                return 1500;
            return null;
        }
    }
}
