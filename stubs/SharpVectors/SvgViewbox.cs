// Stand-in for SharpVectors' SvgViewbox (SharpVectors.Converters, the SVG renderer for WPF), which is not
// served on NuGet here. It holds only what the code uses (a Viewbox with a Source); it renders no SVG, so
// an icon or Svg control with an .svg source shows empty.
using System;
using System.Windows.Controls;

namespace SharpVectors.Converters
{
    public class SvgViewbox : Viewbox
    {
        /// <summary>
        /// The SVG file to show.
        /// </summary>
        public Uri Source { get; set; }
    }
}
