/*
 * Declares local device tasks: finding the local IP, getting a safe code, discovering the host and
 * broadcasting, starting and closing an authentication service, verifying clients, and reading
 * card numbers.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.POSExternalDeviceServiceFramework.CardDevices;

namespace PeltaLin.Domain.Services
{
    public interface ILocalDeviceServices
    {
        bool GetLocalIP(out string ipAddress);
        string GetSafeCode();
        HostBroadcastContent FindHost();
        /// <summary>
        /// close is passed by ref, so the caller and the implementation share one flag variable.
        /// </summary>
        void SendMasterHostBroadcast(HostBroadcastContent content, ref bool close);
        void StartAuthenticationService();
        void CloseAuthenticationService();
        bool VerfyClient(int deviceType, string safeCode, out string ip, out string message);
        CardDeviceSetting InitCardDeviceSetting();
        string ReadCardNumber(out string msg);
    }
}
