using System.Windows.Media;

namespace PeltaLin.UIKit.Util
{
    public static class ColorUtility
    {
        /// <summary>
        /// The even mix of two colours: each channel (alpha included) is the mean of both.
        /// </summary>
        public static Color BlendColor(Color color1, Color color2)
        {
            return Color.FromArgb(
                (byte)((color1.A + color2.A) / 2),
                (byte)((color1.R + color2.R) / 2),
                (byte)((color1.G + color2.G) / 2),
                (byte)((color1.B + color2.B) / 2));
        }
    }
}
