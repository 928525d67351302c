using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// The scene marketing rules the basket matched.
    /// </summary>
    [Serializable]
    public class SceneMarketingRuleMatchResult
    {
        public List<SceneMarketingRuleMatchResultItem> Items { get; set; } = new List<SceneMarketingRuleMatchResultItem>();
    }
}
