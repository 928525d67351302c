/*
 * Holds one update version record (number, an Md5 string, a url, an int quiet value and a creation
 * time). It also wraps that record in an API result type. There, SdkVersion reads and writes the
 * inherited Result, so both names point to the same object.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    public class AreaUpdateVersionInfo
    {
        private string number;
        private string md5;
        private string url;
        private int quiet;
        private DateTime createdDatetime;

        public string Number
        {
            get { return number; }
            set { number = value; }
        }

        public string Md5
        {
            get { return md5; }
            set { md5 = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }
        public int Quiet { get { return quiet; } set { quiet = value; } }
        public DateTime CreatedDatetime
        {
            get { return createdDatetime; }
            set { createdDatetime = value; }
        }
    }

    public class AreaUpdateVersionResult : ApiResult<AreaUpdateVersionInfo>
    {
        /// <summary>
        /// Alias for the base Result property. Assigning through either name replaces the value
        /// seen by the other, so the pair never disagrees.
        /// </summary>
        public AreaUpdateVersionInfo SdkVersion
        {
            get
            {
                return Result;
            }
            set
            {
                Result = value;
            }
        }
    }
}
