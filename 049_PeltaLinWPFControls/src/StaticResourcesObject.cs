/*
 * Static properties for XAML use: the icon font family taken from IconFontRenderRule, and primary
 * and hover colors parsed from hex strings. Each getter re-parses on every read and picks a second
 * color when PosClientContext.ApplicationEdition equals one edition string.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Objects;

namespace PeltaLin.WPFControls
{
    public static class StaticResourcesObject
    {
        public static FontFamily IconFont
        {
            get
            {
                return IconFontRenderRule.IconFontFamily;
            }
        }

        public static Color PrimaryColor
        {
            get
            {
                Color primaryColor = (Color)(ColorConverter.ConvertFromString("#0099CC"));

                // The string comparison is ordinal and case-sensitive, so any other edition,
                // including null, keeps the default color.
                if (PosClientContext.ApplicationEdition == "PC_OEM_renlelio")
                    primaryColor = (Color)(ColorConverter.ConvertFromString("#F46509"));

                return primaryColor;
            }
        }

        public static Color Primary_HoverColor
        {
            get
            {
                Color primaryHoverColor = (Color)(ColorConverter.ConvertFromString("#23B1D9"));

                if (PosClientContext.ApplicationEdition == "PC_OEM_renlelio")
                    primaryHoverColor = (Color)(ColorConverter.ConvertFromString("#F6833A"));

                return primaryHoverColor;
            }
        }
    }
}
