using System;
using System.Collections.Generic;
using cn.dalrerio.peltalin.checkout.vo;

namespace cn.dalrerio.peltalin.checkout.domain
{
    /// <summary>
    /// A scene marketing rule and the basket lines it matched.
    /// </summary>
    [Serializable]
    public class SceneMarketingRuleMatchResultItem
    {
        public SceneMarketingRule SceneMarketingRule { get; set; }

        public List<BasketItem> BasketItems { get; set; } = new List<BasketItem>();
    }
}
