namespace PeltaLin.MsgFramework.Core.Models
{
    /// <summary>
    /// 全局展示与 TTS 播报规则（弹窗 / 右下角通知 / 播报），每条规则可单独覆盖。
    /// 所有布尔字段均可为空：<see langword="null"/> 表示不覆盖，沿用更高层（如全局默认规则）的设置。
    /// </summary>
    public class DisplayTtsRule
    {
        /// <summary>是否展示右下角 Toast 通知，<see langword="null"/> 表示继承全局「新消息显示通知」。</summary>
        public bool? ShowToast { get; set; }

        /// <summary>是否弹出新消息弹窗，<see langword="null"/> 表示继承全局「新消息弹窗显示」。</summary>
        public bool? ShowPopup { get; set; }

        /// <summary>是否播报 TTS，<see langword="null"/> 表示继承全局「启用 TTS 语音播报」。</summary>
        public bool? PlayTts { get; set; }

        /// <summary>
        /// 该条消息允许播放的遍数：
        /// <para>0=停用、1=播放 1 遍、2=播放 2 遍、3=播放 3 遍、-1=循环播放直至用户手动停用。</para>
        /// <see langword="null"/> 表示使用全局 TTS 播报遍数。
        /// </summary>
        public int? TtsPlayTimes { get; set; }

        /// <summary>深拷贝：用于全局默认规则的回退读取，避免外部修改内部引用。</summary>
        public DisplayTtsRule Clone()
        {
            // Every property is a nullable value type, so copying the values gives a fully
            // independent copy. A null stays null, so an unset field still falls back to the wider
            // default in the copy.
            return new DisplayTtsRule
            {
                ShowToast = ShowToast,
                ShowPopup = ShowPopup,
                PlayTts = PlayTts,
                TtsPlayTimes = TtsPlayTimes
            };
        }
    }
}
