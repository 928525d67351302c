/*
 * Request body that binds a device, by Uid and name, to a plan identified by user id and plan Uid.
 */
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    public class BindPlanAssignmentDeviceRequestModel : BaseApiModel
    {
        public int planUserId { get; set; }
        public long planUid { get; set; }
        public string deviceUid { get; set; }
        public string deviceName { get; set; }
    }
}
