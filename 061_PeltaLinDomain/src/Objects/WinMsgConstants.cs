/*
 * Window message ids; the custom one is WM_APP + 1, 32769.
 */
namespace PeltaLin.Domain.Objects
{
    public class WinMsgConstants
    {
        public const int WM_USER = 1024;
        public const int WM_APP = 32768;

        public const int WM_CustomActiveApp = WM_APP + 1;
    }
}
