/*
 * Renders an icon source as a WPF Image that loads a BitmapImage from the source string, read as a
 * relative or absolute URI and scaled uniformly; the match test accepts every source.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    class BitmapImageRenderRule : IconRenderRule
    {
        protected override bool MatchCore(string source)
        {
            // Accepts any string, empty included.
            return true;
        }

        protected override FrameworkElement CreateIconRenderControlCore(string source)
        {
            try
            {
                Image image = new Image()
                {
                    Stretch = Stretch.Uniform
                };

                BitmapImage bmpImg = new BitmapImage(new Uri(source, UriKind.RelativeOrAbsolute));
                image.Source = bmpImg;

                return image;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
