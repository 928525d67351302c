namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Request that uploads a phone number for the device; isPhone tells the server whether phone
    /// holds a mobile number.
    /// </summary>
    public class ClientCheatingProgramUploadBackTelRequstModel : BaseApiModel
    {
        /// <summary>
        /// 客户端唯一标识
        /// </summary>
        public string deviceUid { get; set; }

        /// <summary>
        /// 操作人Uid
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 电话号码
        /// </summary>
        public string phone { get; set; }

        /// <summary>
        /// 是否手机号
        /// </summary>
        public bool isPhone { get; set; }
    }
}
