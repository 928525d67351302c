using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A scene marketing rule.
    /// </summary>
    [Serializable]
    public class SceneMarketingRule
    {
        public long Uid { get; set; }

        public int UserId { get; set; }
    }
}
