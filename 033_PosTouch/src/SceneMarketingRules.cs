/*
 * Wraps a list of scene-marketing rule references; the list is null until assigned.
 */
namespace PosTouch
{
    using PeltaLin;
    using System.Collections.Generic;

    public class SceneMarketingRules
    {
        public List<SceneMarketingRule> sceneMarketingRules { get; set; }
    }
}
