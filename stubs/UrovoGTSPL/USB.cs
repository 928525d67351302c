// Stand-in for the Urovo label printer SDK (GTSPL_SDK.dll, class GTSPL_SDK.USB), held in no part: the
// vendor's USB printer library cannot be had. It holds only what UrovoPrintSDK calls; no USB printer is
// found (detectUSB_USB lists none), so opening a port fails and nothing is printed.
namespace GTSPL_SDK
{
    public class USB
    {
        public string[] detectUSB_USB()
        {
            return new string[0];
        }

        public int openports_USB(string port)
        {
            return 0;
        }

        public int closeport_USB()
        {
            return 0;
        }

        public int clearbuffer_USB()
        {
            return 0;
        }

        public int sendcommand_USB(string command)
        {
            return 0;
        }

        public int windowsfont_USB(int x, int y, int fontHeight, int rotation, int fontStyle, int fontUnderline, string faceName, string content)
        {
            return 0;
        }

        public int Bitmap_USB(string x, string y, int width, int height, int mode, string fileName)
        {
            return 0;
        }

        public int writeUHF_USB(string dataType, int startAddress, int length, string bank, string data)
        {
            return 0;
        }

        public string readUHF_USB(string dataType, int startAddress, int length, string bank)
        {
            return string.Empty;
        }

        public int printlabel_USB(string set, string copy)
        {
            return 0;
        }
    }
}
