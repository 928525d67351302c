/*
 * Carries a list of shortcut-key definitions in a BaseApiModel request. Each entry has a key, a
 * description, a value, an alias and an int isShow flag.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ShortcutkeyRequestModel: BaseApiModel
    {
        public List<ShortcutkeyModel> shortcutKeys { get; set; }
    }

    [Serializable]
    public class ShortcutkeyModel
    {
        public int isShow { get; set; }
        public string shortcutKey { get; set; }
        public string shortcutKeyDesc { get; set; }
        public string shortcutKeyValue { get; set; }
        public string shortcutKeyAliasName { get; set; }
    }
}
