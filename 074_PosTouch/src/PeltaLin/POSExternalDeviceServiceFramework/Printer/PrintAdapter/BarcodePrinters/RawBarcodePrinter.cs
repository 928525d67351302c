/*
 * Builds the byte payload for a barcode print task on the RawPrinter base. The task's document and
 * the inherited Settings are converted into label commands, and each command's bytes are joined
 * into one array.
 */
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.TSPL;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapterUtils;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.BytesTranslators;
using System.Drawing.Imaging;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.BytesTranslators.ValueAlignTranslators;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.Exceptions;
using PeltaLin.POSExternalDeviceServiceFramework.Printer.Extensions;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BarcodePrinters
{
    public class RawBarcodePrinter : RawPrinter
    {
        /// <summary>
        /// Hands the RawBarcodePrinter adapter type to the RawPrinter base.
        /// </summary>
        public RawBarcodePrinter()
            : base(PrintAdapterType.RawBarcodePrinter)
        {

        }
        protected override byte[] GetPrintData(PrintTask printTask)
        {
            LabelCommand[] cmd = LabelCommand.ConvetToLabelCommand(printTask.PrintDocument, Settings);

            List<byte> cmds = new List<byte>();

            // Bytes are appended in the order the converter returns the commands. If there are no
            // commands, the result is an empty array.
            foreach (var c in cmd)
            {
                var command = c.GetCommand();
                cmds.AddRange(command);
            }

            return cmds.ToArray();
        }
    }
}
