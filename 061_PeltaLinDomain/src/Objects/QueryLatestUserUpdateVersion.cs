/*
 * A serializable record of a user's latest update version. Its property names are lowercase and
 * differ from the PascalCase style of AreaUpdateVersionInfo. It adds an expiry time, a suitable
 * client string and news text.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryLatestUserUpdateVersion
    {
        public string account { get; set; }

        public DateTime createdDatetime { get; set; }

        public string edition { get; set; }

        public DateTime expiredDatetime { get; set; }

        public long id { get; set; }

        public string suitableClient { get; set; }

        public string url { get; set; }

        public long userId { get; set; }
        public int quiet { get; set; }

        public string news { get; set; }
    }
}
