/*
 * Serializable API request that names a table by its uid and its display name.
 */
using System;

namespace PeltaLin.Domain.Objects.PCC
{
    [Serializable]
    public class EmptyTableRequestModel : BaseApiModel
    {
        /// <summary>
        /// 桌台uid
        /// </summary>
        public long tableUid { get; set; }

        /// <summary>
        /// 桌台名称
        /// </summary>
        public string tableName { get; set; }
    }
}
