/*
 * One version rule read from a data row. It holds a code and description, the action codes as one
 * string, a platform number and a minimum version.
 */
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    public class VersionLimit
    {
        public String Code { get; set; }
        public String Desc { get; set; }
        public String ActionCodes { get; set; }
        public Int32 Platform { get; set; }
        public String MinVersion { get; set; }

        /// <summary>
        /// MinVersion stays text, so any version comparison is left to the code that reads it.
        /// </summary>
        public static VersionLimit Create(DataRow row)
        {
            return new VersionLimit()
            {
                Code = row.GetValue<String>("code"),
                Desc = row.GetValue<String>("desc"),
                ActionCodes = row.GetValue<String>("actionCodes"),
                Platform = row.GetValue<Int32>("platform"),
                MinVersion = row.GetValue<String>("minVersion")
            };
        }
    }
}
