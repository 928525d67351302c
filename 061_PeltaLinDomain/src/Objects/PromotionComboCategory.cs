/*
 * Holds a promotion combo category and builds it from a DataRow. Enable is kept as an integer, not
 * a bool, and the two timestamps stay nullable. Create uses 0 as the default for the numeric
 * columns and null for Name.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class PromotionComboCategory
    {
        public long Uid { get; set; }
        public long UserId { get; set; }
        public string Name { get; set; }
        public Int32 Enable { get; set; }
        public int DisplayOrder { get; set; }
        public DateTime? CreatedDatetime { get; set; }
        public DateTime? UpdatedDatetime { get; set; }

        internal static PromotionComboCategory Create(DataRow row)
        {
            return new PromotionComboCategory
            {
                UserId = row.GetValue<Int64>("userId", 0L),
                Uid = row.GetValue<Int64>("uid", 0L),
                Name = row.GetValue<string>("name", null),
                Enable = row.GetValue<int>("enable", 0),
                DisplayOrder = row.GetValue<int>("displayOrder", 0),
                CreatedDatetime = row.GetNullableValue<DateTime>("createdDatetime", null),
                UpdatedDatetime = row.GetNullableValue<DateTime>("updatedDatetime", null),
            };
        }
    }
}
