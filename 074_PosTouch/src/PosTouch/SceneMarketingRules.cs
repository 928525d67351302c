/*
 * A wrapper list of scene marketing rules, each keyed by an int user id and a long UID.
 */
using System.Collections.Generic;

namespace PosTouch
{
    public class SceneMarketingRules
    {
        public List<SceneMarketingRule> sceneMarketingRules { get; set; }
    }

    public class SceneMarketingRule 
    {
        public int RuleUserId { get; set; }
        public long RuleUId { get; set; }
    }
}
