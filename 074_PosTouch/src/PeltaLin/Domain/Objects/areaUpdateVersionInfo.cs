/*
 * Plain mutable data holder for one version record. Each property reads and writes its own backing
 * field with no checks or conversion, and nothing links the fields to each other. Until set, the
 * strings are null, Quiet is 0 and CreatedDatetime is DateTime.MinValue, so readers must handle
 * unset values.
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
            get
            {
                return number;
            }

            set
            {
                this.number = value;
            }
        }

        public string Md5
        {
            get
            {
                return md5;
            }

            set
            {
                this.md5 = value;
            }
        }

        public string Url
        {
            get
            {
                return url;
            }

            set
            {
                this.url = value;
            }
        }

        /// <summary>
        /// Stored as an int rather than a bool, so any value, including negatives, is kept as
        /// given.
        /// </summary>
        public int Quiet
        {
            get
            {
                return quiet;
            }

            set
            {
                this.quiet = value;
            }
        }

        public DateTime CreatedDatetime
        {
            get
            {
                return createdDatetime;
            }

            set
            {
                this.createdDatetime = value;
            }
        }
    }
}
