/*
 * Picks the data template for a customer display carousel item. A media item gets the media
 * template, and image items and every other item get the image template. Templates are looked up
 * by key from the container's resources.
 */
using System.Windows;
using System.Windows.Controls;
using PosTouch.ViewModels.CustomerDisplay;

namespace PosTouch.Views.ChildViews.CustomerDisplay
{
    /// <summary>
    /// 客显模板数据选择器
    /// </summary>
    public class CustomerDisplayTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 获取对应的数据模板
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container must be a FrameworkElement, because each branch calls FindResource on
            // it and FindResource throws if the key cannot be resolved.
            FrameworkElement element = container as FrameworkElement;

            if (item is CarouselMediaElementViewModel)
            {
                return element.FindResource("CustomerDisplayMediaTemplate") as DataTemplate;
            }
            else if(item is CarouselImgViewModel)
            {
                return element.FindResource("CustomerDisplayImgTemplate") as DataTemplate;
            }

            return element.FindResource("CustomerDisplayImgTemplate") as DataTemplate;
        }
    }
}
