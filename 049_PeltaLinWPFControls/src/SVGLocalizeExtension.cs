/*
 * Builds a Path shape from a single-path SVG resource: Key is localized into a resource URI, with
 * DefaultPath used when localization returns the key unchanged, and the d attribute of the root
 * path element becomes the Path's Geometry. Null comes back when there is no path or no d data.
 */
using System;

using System.Windows;
using System.Windows.Markup;
using System.Xml.Linq;
using System.Windows.Resources;
using System.Windows.Shapes;
using System.Windows.Media;


namespace PeltaLin.WPFControls
{
    public class SVGLocalizeExtension : MarkupExtension
    {
        public string Key { get; set; }
        public string DefaultPath { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var filePath = LocalizeExtensions.Localize(Key);

            if (filePath == Key && !string.IsNullOrEmpty(DefaultPath))
            {
                filePath = DefaultPath;
            }

            if (string.IsNullOrEmpty(filePath))
                return null;

            var resInfo = Application.GetResourceStream(new Uri(filePath));

            // Load the SVG file with XDocument
            XDocument svgFile = XDocument.Load(resInfo.Stream);
            // Element on the document checks only the root element, and the name has no namespace,
            // so the root must be a bare path element; an svg root gives null.
            var dpath = svgFile.Element(XName.Get("path"))?.Attribute(XName.Get("d"))?.Value;

            if (string.IsNullOrEmpty(dpath))
                return null;

            var path = new Path();

            path.Data = Geometry.Parse(dpath);

            return path;
        }
    }
}
