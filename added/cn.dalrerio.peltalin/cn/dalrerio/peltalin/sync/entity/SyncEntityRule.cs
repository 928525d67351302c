using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.sync.entity
{
    /// <summary>
    /// The content of a products-package message: the products (by uid) whose rows the client is to
    /// fetch again, the tables to fetch them from, and the sync version and business type of the
    /// package.
    /// </summary>
    [Serializable]
    public class SyncEntityRule
    {
        public List<long> uids { get; set; }

        public List<string> tables { get; set; }

        public int businessType { get; set; }

        public string syncVersion { get; set; }
    }
}
