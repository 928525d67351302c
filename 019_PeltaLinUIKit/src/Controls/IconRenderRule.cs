/*
 * Provides two icon render rules. One accepts sources ending in ".svg" and builds an SvgViewbox
 * pointed at that URI. The other accepts ".xaml" sources, reads them from the application's
 * resource stream and parses them into an element. Both override the match test and the
 * construction step declared by the base rule class.
 */
using System;
using SharpVectors.Converters;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Markup;

namespace PeltaLin.UIKit.Controls
{
    public class SvgRenderRule : IconRenderRule
    {
        protected override bool MatchCore(string source)
        {
            // EndsWith with one string argument compares case-sensitively, so "icon.SVG" does not
            // match.
            if (source.EndsWith(".svg"))
            {
                return true;
            }

            return false;
        }

        protected override FrameworkElement CreateIconRenderControlCore(string source)
        {
            try
            {
                var result = new SvgViewbox();
                // RelativeOrAbsolute accepts both absolute URIs and relative paths.
                result.Source = new Uri(source, UriKind.RelativeOrAbsolute);
                return result;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }

    public class XamlRenderRule : IconRenderRule
    {
        protected override bool MatchCore(string source)
        {
            if (source.EndsWith(".xaml"))
            {
                return true;
            }
            return false;
        }

        protected override FrameworkElement CreateIconRenderControlCore(string source)
        {
            try
            {
                // A Uri built without a kind must be absolute, so a relative source throws here.
                StreamResourceInfo streamInfo = Application.GetResourceStream(new Uri(source));
                if (streamInfo != null)
                {
                    using (System.IO.Stream stream = streamInfo.Stream)
                    {
                        // The `as` cast gives null when the parsed root is not a FrameworkElement.
                        var result = XamlReader.Load(stream) as FrameworkElement;
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            // This line is reached only when no stream info was returned.
            return null;
        }
    }
}
