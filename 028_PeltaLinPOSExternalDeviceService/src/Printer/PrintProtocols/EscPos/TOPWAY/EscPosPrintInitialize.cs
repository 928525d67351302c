/*
 * Builds the byte sequence that GetBytes returns to initialize a printer using the ESC/POS command
 * set.
 */
namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos.TOPWAY
{
    using System.Collections.Generic;

    public class EscPosPrintInitialize : EscPosCommand
    {
        #region Public Methods and Operators

        /// <inheritdoc />
        public override byte[] GetBytes()
        {
            var bytes = new List<byte>();

            // ESC @ (0x1B 0x40) resets the printer and is sent five times before the remaining
            // commands.
            bytes.AddRange(new byte[] { 0x1B, 0x40 });
            bytes.AddRange(new byte[] { 0x1B, 0x40 });
            bytes.AddRange(new byte[] { 0x1B, 0x40 });
            bytes.AddRange(new byte[] { 0x1B, 0x40 });
            bytes.AddRange(new byte[] { 0x1B, 0x40 });
            bytes.AddRange(new byte[] { 0x12, 0x7e, 0x6e });
            bytes.AddRange(new byte[] { 0x12, 0x3C, 0x01 });
            // ESC J with n = 0 prints the buffer and feeds zero dots.
            bytes.AddRange(new byte[] { 0x1B, 0x4A, 0x00 });

            return bytes.ToArray();
        }

        #endregion
    }
}
