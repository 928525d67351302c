/*
 * Code and message shared by responses; the defaults are code 0 and an empty message.
 */
namespace PeltaLin.HostExtension.Communication.Entity
{
    public partial class BaseResponse
    {
        public int Code;
        public string Message;
        public BaseResponse()
        {
            Code = 0;
            Message = "";
        }
    }
}
