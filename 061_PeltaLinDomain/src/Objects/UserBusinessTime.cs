/*
 * Serializable record of a named business time span for a user, with begin and end times, filled
 * from a DataRow by Create.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class UserBusinessTime
    {
        public long Id { get; set; }

        public long Uid { get; set; }
        public long UserId { get; set; }

        public string Name { get; set; }

        public DateTime BeginTime { get; set; }

        public DateTime EndTime { get; set; }

        /// <summary>
        /// Reads the columns userId, uid, id, Name, beginTime and endTime. Create is public, so
        /// code outside this assembly can build it from rows too.
        /// </summary>
        public static UserBusinessTime Create(DataRow row)
        {
            return new UserBusinessTime
            {
                UserId = row.GetValue<long>("userId"),
                Uid = row.GetValue<long>("uid"),
                Id = row.GetValue<long>("id"),
                Name = row.GetValue<string>("Name"),
                BeginTime = row.GetValue<DateTime>("beginTime"),
                EndTime = row.GetValue<DateTime>("endTime"),
            };
        }

    }
}
