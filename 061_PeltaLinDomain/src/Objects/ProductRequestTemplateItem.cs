/*
 * One product line of a request template, linked to its template by TemplateUid, carrying the
 * suggested request quantity and how that quantity is measured.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductRequestTemplateItem
    {
        public long Uid { get; set; }
        public long UserId { get; set; }
        public long TemplateUid { get; set; }
        public long ProductUid { get; set; }
        /// <summary>
        /// 1:数量  2:设置的规格倍数+整数
        /// </summary>
        public int RequestQuantityType { get; set; }
        public decimal AdviseRequestQuantity { get; set; }
        public DateTime CreatedDatetime { get; set; }
        public DateTime UpdateDatetime { get; set; }
    }
}
