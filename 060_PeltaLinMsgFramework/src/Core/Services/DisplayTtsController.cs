/*
 * Decides for each message whether to show a toast, show a popup and play speech, and how many
 * times to play it, by looking up a rule keyed by type and subtype. The rules sit in one
 * dictionary guarded by a lock. The repository constructor fills it from stored settings, and
 * RegisterRule and UnregisterRule change it afterwards. Every query goes through GetRule, and a
 * missing rule or an unset flag means yes.
 */
using System;
using System.Collections.Generic;
using PeltaLin.MsgFramework.Core.Interfaces;
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Services
{
    /// <summary>
    /// 弹窗语音控制器实现。
    /// 支持从 IMessageSettingRepository 加载子类型默认规则，
    /// 并可通过 RegisterRule 注册显式规则。
    /// </summary>
    public class DisplayTtsController : IDisplayTtsController
    {
        /// <summary>
        /// Holds at most one rule per type and subtype; a key with an empty subtype serves as the
        /// type-level fallback.
        /// </summary>
        protected readonly Dictionary<MessageKey, DisplayTtsRule> _rules = new Dictionary<MessageKey, DisplayTtsRule>();
        protected readonly object _lock = new object();
        private readonly IMessageSettingRepository _settingRepo;

        /// <summary>
        /// 构造函数（无仓储）。
        /// </summary>
        public DisplayTtsController() { }

        /// <summary>
        /// 构造函数（带仓储）。
        /// </summary>
        /// <param name="settingRepo">消息设置仓储</param>
        public DisplayTtsController(IMessageSettingRepository settingRepo)
        {
            _settingRepo = settingRepo;
            // Settings are read only here, so later changes in the repository are not picked up.
            LoadRulesFromRepository();
        }

        public bool ShouldShowToast(Message message)
        {
            // An exact rule whose ShowToast is null still gives true; the type-level rule is not
            // consulted for that field alone.
            var rule = GetRule(message);
            // 默认规则：未配置时显示
            if (rule == null || rule.ShowToast == null)
            {
                return true;
            }

            return rule.ShowToast.Value;
        }

        public bool ShouldShowPopup(Message message)
        {
            var rule = GetRule(message);

            // 默认规则：未配置时显示弹窗
            if (rule == null || rule.ShowPopup == null)
                return true;

            return rule.ShowPopup.Value;
        }

        public bool ShouldPlayTts(Message message)
        {
            var rule = GetRule(message);

            // 默认规则：TTS 播放开关
            if (rule == null || rule.PlayTts == null)
                return true;

            return rule.PlayTts.Value;
        }

        /// <summary>
        /// 注册显式的弹窗语音规则（针对特定 type+subType）。
        /// </summary>
        /// <param name="type">消息类型</param>
        /// <param name="subType">消息子类型</param>
        /// <param name="rule">规则</param>
        public void RegisterRule(string type, string subType, DisplayTtsRule rule)
        {
            var key = new MessageKey(type, subType);
            lock (_lock)
            {
                _rules[key] = rule;
            }
        }

        /// <summary>
        /// 取消注册规则。
        /// </summary>
        /// <param name="type">消息类型</param>
        /// <param name="subType">消息子类型</param>
        public void UnregisterRule(string type, string subType)
        {
            var key = new MessageKey(type, subType);
            lock (_lock)
            {
                _rules.Remove(key);
            }
        }

        /// <summary>
        /// 查找规则（先精确匹配，再回退到类型级别规则）。
        /// </summary>
        protected virtual DisplayTtsRule GetRule(Message message)
        {
            var key = new MessageKey(message.Type, message.SubType);
            lock (_lock)
            {
                if (_rules.TryGetValue(key, out var rule))
                    return rule;

                // 回退到类型级别规则
                var typeKey = new MessageKey(message.Type, string.Empty);
                // Example: with only a rule for type A and an empty subtype, a message of type A
                // and subtype X misses the exact key and gets that type rule.
                if (_rules.TryGetValue(typeKey, out var typeRule))
                    return typeRule;
            }
            return null;
        }

        public int? GetTtsPlayTimes(Message message)
        {
            var rule = GetRule(message);
            // Null when no rule matches or the matched rule leaves TtsPlayTimes unset.
            return rule?.TtsPlayTimes;
        }

        /// <summary>
        /// 从仓储加载子类型默认规则到内存中。
        /// </summary>
        private void LoadRulesFromRepository()
        {
            if (_settingRepo == null) return;

            var all = _settingRepo.GetAll();
            if (all == null) return;

            lock (_lock)
            {
                // Replaces the whole table, so only repository settings remain after loading.
                _rules.Clear();

                foreach (var setting in all)
                {
                    var type = setting.Type;
                    // A null subtype becomes empty, so such a setting acts as the type-level
                    // fallback in GetRule.
                    var subType = setting.SubType ?? string.Empty;

                    // Only ShowPopup and PlayTts are set; a stored ShowPopup of 0 gives false, and
                    // any other value, such as 2, gives true.
                    var rule = new DisplayTtsRule
                    {
                        ShowPopup = setting.ShowPopup != 0,
                        PlayTts = setting.PlayTts,
                    };

                    var key = new MessageKey(type, subType);
                    // A later setting with the same type and subtype overwrites an earlier one.
                    _rules[key] = rule;
                }
            }
        }
    }
}
