/*
 * Status codes that HostClient passes to StatusUpdateHandler, each with its own payload.
 */
namespace PeltaLin.HostExtension.Communication.Extension
{
    public class StatusConstant
    {
        public const int CONNECTED = 10;
        public const int LOGIN_SUC = 20;
        public const int LOGIN_FAIL = 30;
        public const int DATA_INIT = 40;
        public const int DISCONNECT = 50;
        public const int SHUTDOWN = 60;
    }
}
