using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UpdateProduceStatusRequestModel : BaseApiModel
    {
        public UpdateProduceStatusRequestModel()
        {
        }
        /// <summary>
        /// Copies only the credentials from the owner; all other fields must be set by the caller.
        /// </summary>
        public UpdateProduceStatusRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }
        /// <summary>
        /// 预约单所属员工Id
        /// </summary>
        public int appointmentUserId { get; set; }
        /// <summary>
        /// 预约单主键
        /// </summary>
        public long appointmentUid { get; set; }
        /// <summary>
        /// 状态 1 备料中 2 备料完成 3 已送出
        /// </summary>
        public int produceStatus { get; set; }
        /// <summary>
        /// 通知主键
        /// </summary>
        public long notificationUid { get; set; }
        /// <summary>
        /// 通知标题
        /// </summary>
        public string notificationTitle { get; set; }
        /// <summary>
        /// 通知内容
        /// </summary>
        public string notificationContent { get; set; }
    }
}
