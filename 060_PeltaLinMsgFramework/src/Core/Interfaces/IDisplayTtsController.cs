/*
 * Declares rules, keyed by message type and subtype and changeable at runtime, that decide whether
 * a message shows a toast or popup, is spoken by TTS, and how many times.
 */
using PeltaLin.MsgFramework.Core.Models;

namespace PeltaLin.MsgFramework.Core.Interfaces
{
    /// <summary>
    /// 消息定义级的显示与语音播报控制器。运行时注册/注销规则。
    /// </summary>
    public interface IDisplayTtsController
    {
        /// <summary>
        /// The three checks return separate answers, so one message may get a toast, a popup and
        /// speech together.
        /// </summary>
        bool ShouldShowToast(Message message);
        bool ShouldShowPopup(Message message);
        bool ShouldPlayTts(Message message);
        /// <summary>
        /// 获取语音播报次数
        /// </summary>
        int? GetTtsPlayTimes(Message message);

        /// <summary>
        /// 注册规则
        /// </summary>
        void RegisterRule(string type, string subType, DisplayTtsRule rule);

        /// <summary>
        /// 注销规则
        /// </summary>
        void UnregisterRule(string type, string subType);
    }
}
