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

        /// <summary>
        /// The virtual-key code of a key name as the server writes it ("f", "F5", "Enter", "1"): a
        /// letter or digit is its upper-case character code, other names are read as Windows Forms key
        /// names without regard to case; 0 for a name that is no key.
        /// </summary>
        public static int GetKeyId(string keyName)
        {
            if (string.IsNullOrWhiteSpace(keyName))
            {
                return 0;
            }
            string name = keyName.Trim();
            if (name.Length == 1 && char.IsLetterOrDigit(name[0]) && name[0] < 128)
            {
                return char.ToUpperInvariant(name[0]);
            }
            System.Windows.Forms.Keys key;
            if (!char.IsDigit(name[0]) && Enum.TryParse(name, true, out key))
            {
                return (int)(key & System.Windows.Forms.Keys.KeyCode);
            }
            return 0;
        }
    }
}
