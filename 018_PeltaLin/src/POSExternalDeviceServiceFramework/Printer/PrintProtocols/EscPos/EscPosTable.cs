/*
 * Builds 0x1B 0x44, then the running totals of ColumnWidths, then a closing 0x00. Example: widths
 * {10, 8, 12} give 1B 44 0A 12 1E 00, and null widths give 1B 44 00.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    internal class EscPosTable : EscPosCommand
    {
        /// <summary>
        ///  每列字符数
        /// </summary>
        public Int32[] ColumnWidths { get; set; }

        public override byte[] GetBytes()
        {
            int count = ColumnWidths == null ? 0 : ColumnWidths.Length;
            byte[] cmds = new byte[count + 3];
            cmds[0] = 0x1b;
            cmds[1] = 0x44;
            int sum = 0;
            for (int i = 0; i < count; i++)
            {
                sum += ColumnWidths[i];
                // Totals above 255 wrap, so a running total of 300 is written as 44.
                cmds[2 + i] = (byte)(sum & 0xff);
            }

            cmds[count + 2] = 0x00;

            return cmds;

        }
    }
}
