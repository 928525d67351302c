/*
 * Request body for a version check. Its initializers read the current SecurityContext account's
 * integer user id and the running application version each time an instance is constructed.
 */
namespace PeltaLin.Domain.Objects
{
    public class ClientCheckVersionRequestModel : BaseApiModel
    {
        ///<summary>
        ///	账号ID。
        ///</summary>
        public int userId { get; set; } = SecurityContext.Account.UserIdInt;
        ///<summary>
        ///	版本。
        ///</summary>
        public string version { get; set; } = PosClientContext.ApplicationVersion;
    }
}
