/*
 * GuiderTagMapping links one guider to one guider tag by their uids and records when the link was
 * made. Create fills it from a DataRow using the column names shown.
 */
using System;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class GuiderTagMapping
    {
        public long guiderUid { get; set; }

        public long guiderTagUid { get; set; }

        public DateTime createdDateTime { get; set; }

        internal static GuiderTagMapping Create(DataRow row)
        {
            return new GuiderTagMapping
            {
                createdDateTime = row.GetValue("createdDateTime", default(DateTime)),
                guiderTagUid = row.GetValue("guiderTagUid", 0L),
                guiderUid = row.GetValue("guiderUid", 0L)
            };
        }
    }
}
