/*
 * Holds one localized text for an entity property, with its codes and timestamps. The Create
 * factory builds it from a data row.
 */
using System;
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class UserLocalization
    {
        public long Uid { get; set; }
        public long UserId { get; set; }
        public long EntityUid { get; set; }
        public int EntityPropertyCode { get; set; }
        public int LocalizationCode { get; set; }
        public string LocalizationText { get; set; }
        /// <summary>
        /// A property may share the name DateTime with its type, because C# resolves the name to
        /// either the member or the type as the context needs.
        /// </summary>
        public DateTime DateTime { get; set; }
        public DateTime SysUpdateTime { get; set; }

        /// <summary>
        /// Reads each column by the name written here, such as uId and entityUid, through the
        /// GetValue extension. Renaming a source column breaks this mapping.
        /// </summary>
        public static UserLocalization Create(DataRow row)
        {
            return new UserLocalization
            {
                Uid = row.GetValue<long>("uId"),
                UserId = row.GetValue<long>("userId"),
                EntityUid = row.GetValue<long>("entityUid"),
                EntityPropertyCode = row.GetValue<int>("entityPropertyCode"),
                LocalizationCode = row.GetValue<int>("localizationCode"),
                LocalizationText = row.GetValue<string>("localizationText"),
                DateTime = row.GetValue<DateTime>("dateTime"),
                SysUpdateTime = row.GetValue<DateTime>("sysUpdateTime"),
            };
        }
    }
}
