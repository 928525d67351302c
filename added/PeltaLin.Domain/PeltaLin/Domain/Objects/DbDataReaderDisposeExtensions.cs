using System;
using System.Collections.Generic;
using System.Data.Common;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Reader reads in the forms ClientSystemSettingPlanRepository calls: ToObjects with a flag
    /// saying whether the reader is disposed afterwards (a reader already held in a using block is
    /// passed with false), and FirstOrDefault without the flag, which disposes.
    /// </summary>
    public static class DbDataReaderDisposeExtensions
    {
        /// <summary>
        /// Reads all remaining rows through creator; the reader is disposed afterwards when
        /// autoDispose is true.
        /// </summary>
        public static List<T> ToObjects<T>(this DbDataReader reader, Func<DbDataReader, T> creator, bool autoDispose)
        {
            var result = new List<T>();
            try
            {
                while (reader.Read())
                {
                    result.Add(creator(reader));
                }
            }
            finally
            {
                if (autoDispose)
                {
                    reader.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// The first row made by the creator, or default when there is none; the reader is
        /// disposed afterwards.
        /// </summary>
        public static T FirstOrDefault<T>(this DbDataReader reader, Func<DbDataReader, T> creator)
        {
            return reader.FirstOrDefault(creator, true);
        }
    }
}
