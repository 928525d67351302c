/*
 * Registration reply holding two key strings as public fields.
 */
namespace PeltaLin.HostService.Objects
{
    public class HostRegisterResponseModel
    {
        public string keydata;
        public string pubkeydata;
    }
}
