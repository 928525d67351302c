/*
 * Maps one row of the category table to a Category through Create, which reads each column by name
 * with the GetValue and GetNullableValue extensions. Plain columns become plain properties, and
 * the optional ones become nullable properties.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One row of the category table; a parentId of 0 marks a top-level category. IsParentNode
    /// is read from the computed column of that name when a query selects it.
    /// </summary>
    [Serializable]
    public partial class Category
    {
        public long uid { get; set; }
        public long userId { get; set; }
        public long parentId { get; set; }
        public string categoryImagePath { get; set; }
        public string name { get; set; }
        public int enable { get; set; }
        public int? categoryOrder { get; set; }
        public DateTime? createdDatetime { get; set; }
        public DateTime? updatedDatetime { get; set; }
        public int? categoryType { get; set; }
        public bool IsParentNode { get; set; }

        public static Category Create(DataRow row)
        {
            return new Category
            {
                uid = row.GetValue<long>("uId"),
                userId = row.GetValue<long>("userId"),
                parentId = row.GetValue<long>("parentId"),
                categoryImagePath = row.GetValue<string>("categoryImagePath", null),
                name = row.GetValue<string>("name", null),
                enable = row.GetValue<int>("enable", 1),
                categoryOrder = row.GetNullableValue<int>("categoryOrder"),
                createdDatetime = row.GetNullableValue<DateTime>("createdDatetime"),
                updatedDatetime = row.GetNullableValue<DateTime>("updatedDatetime"),
                categoryType = row.GetNullableValue<int>("categoryType"),
                IsParentNode = row.GetValue<long>("IsParentNode") == 1,
            };
        }
    }
}
