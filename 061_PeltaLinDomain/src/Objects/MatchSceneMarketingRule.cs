/*
 * Maps the JSON fields ruleUserId and ruleUid onto properties; the user id is an int and the rule
 * uid a long.
 */
using System;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
  /// <summary>
  /// 匹配高级营销规则的结果
  /// </summary>
  [Serializable]
  public class MatchSceneMarketingRule
  {
    [JsonProperty("ruleUserId")]
    public int RuleUserId { get; set; }

    [JsonProperty("ruleUid")]
    public long RuleUId { get; set; }
  }
}
