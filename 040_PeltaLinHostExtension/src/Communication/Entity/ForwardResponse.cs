/*
 * Forwarding message pair. ForwardRequest carries the requesting device's id and name, a body, a
 * RequestId and a Sequence. ForwardResponse returns a body with a RequestId so each reply can be
 * matched to its request.
 */
namespace PeltaLin.HostExtension.Communication.Entity
{
    public class ForwardResponse : BaseResponse
    {
        /// <summary>
        /// 响应消息
        /// </summary>
        public string Body;

        /// <summary>
        /// 请求Id，确保对应点
        /// </summary>
        public long RequestId { get; set; }
    }

    public class ForwardRequest
    {
        #region Method

        // 请求分机ID
        public string FromDeviceId;
        // 请求分机名称
        public string FromDeviceName;
        // 请求Body
        public string Body;

        #endregion Method

        #region Property
        /// <summary>
        /// 请求Id，确保1对1
        /// </summary>
        public long RequestId { get; set; }

        /// <summary>
        /// 请求顺序
        /// </summary>
        public int Sequence { get; set; }

        #endregion Property
    }

}
