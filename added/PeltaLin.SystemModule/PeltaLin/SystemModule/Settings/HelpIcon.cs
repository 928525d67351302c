namespace PeltaLin.SystemModule.Settings
{
    /// <summary>
    /// The help of a setting line (its explaining text), shown beside the line's caption
    /// (SystemSettingGroupLinq.CaptionExtend).
    /// </summary>
    public class HelpIcon
    {
        public HelpIcon(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
