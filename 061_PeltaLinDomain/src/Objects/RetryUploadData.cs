/*
 * Holds one pending upload kept for retry, with a typed JSON payload, optional file bytes, a
 * creation time and a retry counter, rebuilt from a data row by Create.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects {
    public class RetryUploadData {

        public long Uid { get; set; }

        public RetryUploadDataType JsonType { get; set; }

        public string JsonContent { get; set; }

        public byte[] FileBytes { get; set; }

        public DateTime CreateTime { get; set; }

        public int RetryCount { get; set; }

        /// <summary>
        /// Column names match the property names except uid, which is lower-case. RetryCount comes
        /// straight from the row, and nothing in this class changes it.
        /// </summary>
        internal static RetryUploadData Create(DataRow row) {
            RetryUploadData model = new RetryUploadData {
                Uid = row.GetValue<long>("uid"),
                JsonContent = row.GetValue<string>("JsonContent"),
                JsonType = row.GetValue<RetryUploadDataType>("JsonType"),
                FileBytes = row.GetValue<byte[]>("FileBytes"),
                CreateTime = row.GetValue<DateTime>("CreateTime"),
                RetryCount = row.GetValue<int>("RetryCount"),
            };
            return model;
        }
    }
}
