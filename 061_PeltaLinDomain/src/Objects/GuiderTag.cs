/*
 * GuiderTag is a named tag with a display order inside a group, built from a DataRow by Create.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class GuiderTag
    {
        public long uid { get; set; }

        public string name { get; set; }

        public int orderIndex { get; set; }

        public long groupUid { get; set; }

        /// <summary>
        /// Reads the four columns by the exact names given, each with a typed default as the second
        /// argument.
        /// </summary>
        internal static GuiderTag Create(DataRow row)
        {
            return new GuiderTag
            {
                groupUid = row.GetValue("groupUid", 0L),
                name = row.GetValue("name", default(string)),
                orderIndex = row.GetValue("orderIndex", 0),
                uid = row.GetValue("uid", 0L)
            };
        }
    }
}
