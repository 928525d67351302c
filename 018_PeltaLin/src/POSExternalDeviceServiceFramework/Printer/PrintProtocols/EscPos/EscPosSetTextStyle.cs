/*
 * Produces the six-byte ESC/POS sequence for one TextStyle by picking a preset array, and when
 * IsBlod is set, switches that sequence's final byte to 0x01.
 */
using System;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintProtocols.EscPos
{
    public class EscPosSetTextStyle : EscPosCommand
    {
        public EscPosSetTextStyle(TextStyle style)
        {
            this.Style = style;
        }
        public TextStyle Style { get; set; }

        /// <summary>
        /// 粗体
        /// </summary>
        public bool IsBlod { get; set; }

        /// <summary>
        /// Every preset shares the layout 0x1D 0x21 n 0x1B 0x45 b, and only n and the last byte b
        /// differ. bigFont and middleFont hold identical bytes, and blodFont differs from
        /// normalFont only in b.
        /// </summary>
        protected static readonly byte[] bigFont = new byte[] { 0x1D, 0x21, 0x01, 0x1B, 0x45, 0x00 };
        protected static readonly byte[] blodFont = new byte[] { 0x1D, 0x21, 0x00, 0x1B, 0x45, 0x01 };
        protected static readonly byte[] widthFont = new byte[] { 0x1D, 0x21, 0x10, 0x1B, 0x45, 0x00 };
        protected static readonly byte[] normalFont = new byte[] { 0x1D, 0x21, 0x00, 0x1B, 0x45, 0x00 };
        protected static readonly byte[] middleFont = new byte[] { 0x1D, 0x21, 0x01, 0x1B, 0x45, 0x00 };
        /// <summary>
        /// The size byte is computed: 0x01 * 16 + 0x01 = 0x11 here, and 0x02 * 16 + 0x02 = 0x22 for
        /// superLargeFont.
        /// </summary>
        protected static readonly byte[] largeFont = new byte[] { 0x1D, 0x21, (byte)(0x01 * 16 + 0x01), 0x1B, 0x45, 0x00 };
        protected static readonly byte[] superLargeFont = new byte[] { 0x1D, 0x21, (byte)(0x02 * 16 + 0x02), 0x1B, 0x45, 0x00 };


        public override byte[] GetBytes()
        {
            byte[] cmds;
            switch (this.Style)
            {
                case TextStyle.Bold:
                    cmds = blodFont;
                    break;
                case TextStyle.DoubleHeight:
                    cmds = bigFont;
                    break;
                case TextStyle.DoubleWidth:
                    cmds = widthFont;
                    break;
                case TextStyle.Normal:
                    cmds = normalFont;
                    break;
                case TextStyle.Middle:
                    cmds = middleFont;
                    break;
                case TextStyle.Large:
                    cmds = largeFont;
                    break;
                case TextStyle.SuperLarge:
                    cmds = superLargeFont;
                    break;

                // Any style not listed above falls back to normalFont.
                default:
                    cmds = normalFont;
                    break;
            }

            // The presets are shared static arrays, so bold is applied to a copy; writing into
            // cmds directly would change the preset for every later command. Example: Large with
            // IsBlod gives 1D 21 11 1B 45 01.
            if (this.IsBlod)
            {
                byte[] cloneCmds = new byte[cmds.Length];
                Array.Copy(cmds, cloneCmds, cmds.Length);
                cloneCmds[cloneCmds.Length - 1] = 0x01;
                cmds = cloneCmds;
            }

            // Without IsBlod this is the shared static preset itself, so callers must not modify
            // it.
            return cmds;
        }


    }
}
