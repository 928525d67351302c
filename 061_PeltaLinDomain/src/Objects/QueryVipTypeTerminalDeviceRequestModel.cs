/*
 * API request carrying the account and password for the device query.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary> 
    /// 查询副终端设备请求
    /// </summary> 
    public class QueryVipTypeTerminalDeviceRequestModel : BaseApiModel
    {
        public string account { get; set; }
        public string password { get; set; }
    }
}
