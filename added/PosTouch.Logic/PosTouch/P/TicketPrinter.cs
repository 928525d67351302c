namespace PosTouch.P
{
    /// <summary>
    /// The receipt printer's text commands the ticket templates put in place of their font marks
    /// ([[ ]] big, [% %] bold): the ESC/POS sequences the device framework's text style uses
    /// (EscPosSetTextStyle). The printers of the till derive from it (COMPrinter).
    /// </summary>
    internal class TicketPrinter
    {
        internal static readonly string bigFont = new string(new[] { (char)0x1D, (char)0x21, (char)0x01, (char)0x1B, (char)0x45, (char)0x00 });
        internal static readonly string blodFont = new string(new[] { (char)0x1D, (char)0x21, (char)0x00, (char)0x1B, (char)0x45, (char)0x01 });
        internal static readonly string normalFont = new string(new[] { (char)0x1D, (char)0x21, (char)0x00, (char)0x1B, (char)0x45, (char)0x00 });
    }
}
