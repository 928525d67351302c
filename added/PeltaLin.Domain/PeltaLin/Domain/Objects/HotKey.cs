using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A keyboard shortcut (row of the hotKey table): Id is the HotKeyActionType it triggers, Keys
    /// the Win32 virtual-key code and KeyModifier the modifier flags (same bits as WPF
    /// ModifierKeys). IsShow is the display group the key is listed under.
    /// </summary>
    [Serializable]
    public class HotKey
    {
        public int Id { get; set; }
        public long Uid { get; set; }
        public string Name { get; set; }
        public string Alias { get; set; }
        public KeyModifiers KeyModifier { get; set; }
        public int Keys { get; set; }
        public string Value { get; set; }
        public int IsShow { get; set; }
        public IndustryVersion? IndustryVersion { get; set; }
        public SecondIndustryVersion? SecondIndustryVersion { get; set; }
    }
}
