/*
 * Subclass of the SharpVectors SvgViewbox that adds no behavior and exposes it as Svg in this
 * namespace.
 */
using System.Windows;
using SharpVectors.Converters;

namespace PeltaLin.WPFControls
{
    public class Svg : SvgViewbox
    {
        public Svg()
        {
        }

    }
}
