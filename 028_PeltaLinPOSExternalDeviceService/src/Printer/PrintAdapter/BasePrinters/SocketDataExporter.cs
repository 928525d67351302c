/*
 * Builds a readable text trace of socket traffic. Sent and received bytes are written as
 * space-separated two-digit uppercase hex, and errors as plain text, each run under an "[S]: ",
 * "[R]: " or "[E]: " prefix. Consecutive calls of the same kind continue one line, and switching
 * kind starts a new line. ToString returns the trace so far.
 */
using System.Text;

namespace PeltaLin.POSExternalDeviceServiceFramework.Printer.PrintAdapter.BasePrinters
{
    public class SocketDataExporter
    {
        StringBuilder sb;
        int mode; //0-开始；1-send；2-recv；3-error

        public SocketDataExporter()
        {
            sb = new StringBuilder();
        }

        private static char GetHexChar(int value)
        {
            // Maps 0-9 to '0'-'9' and 10-15 to 'A'-'F'. For example, 11 gives 11 - 10 + 0x41 =
            // 'B'.
            if (value <= 9)
                return (char)(value + 0x30);
            else
                return (char)(value - 0x0a + 0x41);
        }

        private static void AppendByte(StringBuilder sb, byte value)
        {
            // High nibble first, so 0x3C becomes "3C".
            sb.Append(GetHexChar(value >> 4));
            sb.Append(GetHexChar(value & 0x0f));
        }

        public void Send(byte[] data, int index = 0, int count = -1)
        {
            if (mode != 1)
            {
                if (mode != 0)
                    sb.AppendLine();
                sb.Append("[S]: ");
                mode = 1;
            }
            // A negative count means the rest of the array from index. For example, length 10 and
            // index 4 gives 6 bytes.
            if (count < 0)
                count = data.Length - index;
            for (int i = 0; i < count; i++)
            {
                sb.Append(' ');
                AppendByte(sb, data[index + i]);
            }
        }

        public void Receive(byte[] data, int index = 0, int count = -1)
        {
            if (mode != 2)
            {
                if (mode != 0)
                    sb.AppendLine();
                sb.Append("[R]: ");
                mode = 2;
            }
            if (count < 0)
                count = data.Length - index;
            for (int i = 0; i < count; i++)
            {
                sb.Append(' ');
                AppendByte(sb, data[index + i]);
            }
        }

        public void Error(string message)
        {
            if (mode != 3)
            {
                if (mode != 0)
                    sb.AppendLine();
                sb.Append("[E]: ");
                mode = 3;
            }
            sb.Append(message);
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
