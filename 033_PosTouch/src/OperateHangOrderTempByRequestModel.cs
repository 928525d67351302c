/*
 * Request body that names a hang order by uid and can carry a new table number. The Owner
 * constructor fills the credentials and both payload fields in one call.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin;

namespace PosTouch
{
    [Serializable]
    class OperateHangOrderTempByRequestModel : BaseApiModel
    {
        public OperateHangOrderTempByRequestModel()
        {

        }

        /// <summary>
        /// When the caller omits tableNo, it is set to an empty string rather than null.
        /// </summary>
        public OperateHangOrderTempByRequestModel(Owner vUser, long uid, string tableNo = "")
        {
            Account = vUser.Account;
            Password = vUser.Password;
            hangOrderUid = uid;
            this.tableNo = tableNo;
        }

        /// <summary>
        /// 挂单uid（更新不能为空）
        /// </summary>
        public long hangOrderUid { get; set; }
        
        /// <summary>
        /// 新换的桌号
        /// </summary>
        public string tableNo { get; set; }
    }
}
