/*
 * Exposes a device HTTP endpoint that reads an ID card by invoking a reader class in a separate
 * "Device" host and returning that host's JSON output as an object.
 */
using PeltaLin.Comm;
using PeltaLin.Comm.Http;
using PeltaLin.Comm.Hosting;
using PeltaLin.Comm.Serialize;
using PeltaLin.Core;
using PeltaLin.Model;

namespace PeltaLin.Business.Controller
{
    [HttpProvider("device")]
    public class DeviceController : BaseController
    {
        static DeviceController()
        {
            // Runs once, before the controller is first used, so the expiry value 300000 is
            // registered for the "Device" host before any remote call.
            HostManager.RegisterHostExpired("Device", 5 * 60 * 1000);
        }

        [HttpMethod]
        public JsonObject ReadIdCard()
        {
            // An empty string is passed as the argument of the remote "read" method, and the text
            // returned is parsed as JSON.
            string json = HostManager.RemoteInvoke("Device", true,
                "PeltaLin.DeviceModule",
                "PeltaLin.DeviceModule.IdCardReader.CRV.CrvReader",
                "read", string.Empty,
                 HostPlatform.AnyCPU, false);
            return JsonSerializer.Deserialize<JsonObject>(json);


        }


    }
}
