using System;
using System.Collections.Generic;
using System.Drawing;

namespace FenreLor.Themes
{
    /// <summary>
    /// Colours of the named styles that Metro and virtual controls paint with. A colour is kept
    /// under its style name (for example "WhiteAccentColor") and its key (for example "BackColor"
    /// or "BorderColor.Disabled"); a style or key that holds no colour gives the caller's fallback.
    /// </summary>
    public static class ThemeManager
    {
        private static readonly Dictionary<string, Dictionary<string, Color>> styles =
            new Dictionary<string, Dictionary<string, Color>>(StringComparer.Ordinal);

        /// <summary>
        /// Stores the colour of one key of a style, replacing an earlier one.
        /// </summary>
        public static void SetColor(string style, string key, Color color)
        {
            lock (styles)
            {
                Dictionary<string, Color> colors;
                if (!styles.TryGetValue(style ?? "", out colors))
                {
                    colors = new Dictionary<string, Color>(StringComparer.Ordinal);
                    styles.Add(style ?? "", colors);
                }
                colors[key] = color;
            }
        }

        /// <summary>
        /// Colour of the key in the style, or defaultColor when the style does not set it.
        /// </summary>
        public static Color GetColor(string key, string style, Color defaultColor)
        {
            if (key == null)
            {
                return defaultColor;
            }
            lock (styles)
            {
                Dictionary<string, Color> colors;
                Color color;
                if (styles.TryGetValue(style ?? "", out colors) && colors.TryGetValue(key, out color))
                {
                    return color;
                }
            }
            return defaultColor;
        }
    }
}
