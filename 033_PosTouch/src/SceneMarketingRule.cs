/*
 * Holds one scene-marketing rule reference as a user id and a rule uid.
 */
namespace PosTouch
{
    using PeltaLin;

    public class SceneMarketingRule
    {
        public int RuleUserId { get; set; }

        public long RuleUId { get; set; }
    }
}
