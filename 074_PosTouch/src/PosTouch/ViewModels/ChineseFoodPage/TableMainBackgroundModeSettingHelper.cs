/*
 * Maps the table page's background mode setting between stored strings and display items. Every
 * lookup first normalizes the mode: only a case-insensitive "Dark" counts as dark, and anything
 * else, null included, falls back to light.
 */
using PosTouch.ViewModels.SystemSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using static PeltaLin.LocalizeExtensions;

namespace PosTouch.ViewModels.ChineseFoodPage
{
    public static class TableMainBackgroundModeSettingHelper
    {
        public const string LightMode = "Light";
        public const string DarkMode = "Dark";

        private const string LightTitle = "浅色";
        private const string DarkTitle = "深色";

        public static IEnumerable<SourceItem> GetModeItems()
        {
            return new[]
            {
                new SourceItem(LightTitle.Localize(), LightMode),
                new SourceItem(DarkTitle.Localize(), DarkMode)
            };
        }

        public static SourceItem GetSelectedModeItem(string mode)
        {
            var normalizedMode = GetModeOrDefault(mode);
            // First cannot fail here, because the normalized mode is always one of the two item
            // values.
            return GetModeItems().First(o => string.Equals(o.Value.ToString(), normalizedMode, StringComparison.OrdinalIgnoreCase));
        }

        public static string GetDisplayTitle(string mode)
        {
            // Returns the unlocalized title. GetModeItems localizes the titles it shows.
            return IsDarkMode(mode) ? DarkTitle : LightTitle;
        }

        public static string GetModeOrDefault(string mode)
        {
            // For example, "dark" gives "Dark", while "Blue" or null gives "Light".
            return string.Equals(mode, DarkMode, StringComparison.OrdinalIgnoreCase) ? DarkMode : LightMode;
        }

        public static bool IsDarkMode(string mode)
        {
            return string.Equals(GetModeOrDefault(mode), DarkMode, StringComparison.OrdinalIgnoreCase);
        }
    }
}
