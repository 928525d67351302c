using PeltaLin.Domain;
using System;

namespace PeltaLin.Domain.Objects.JoinOccupiedTable
{
    /// <summary>
    /// 并台请求模型
    /// </summary>

    [Serializable]
    public class JoinOccupiedTableRequestModel : BaseApiModel
    {
        /// <summary>
        /// 操作信息dto
        /// </summary>
        public JoinOccupiedTableOperateDto operateInfo { get; set; }
    }
}
