/*
 * API request payload that adds only an integer noticeType to BaseApiModel's fields.
 */
using PeltaLin.Infrastructure.Data;
using FenlaTra;

namespace PeltaLin.Domain.Objects
{
    public class ADRequestModel : BaseApiModel
    {
        /// <summary>
        /// 广告展示位置类型
        /// </summary>
        public int noticeType { get; set; }
    }
}
