/*
 * Picks the big-category item template by the client's industry version, looking up a keyed
 * resource for Leisure, MotherAndBaby or Piano and returning null for any other version.
 */
using PeltaLin.Domain.Objects;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views {
    public class BigCategoryDataTemplateSelector : DataTemplateSelector {
        public override DataTemplate SelectTemplate(object item, DependencyObject container) {
            var element = container as FrameworkElement;
            // FindResource walks up from the container through its resource scopes and throws if
            // the key is found nowhere.
            if(PosClientContext.IndustryVersion == IndustryVersion.Leisure) return element.FindResource("LeisureBigCategory") as DataTemplate;
            else if(PosClientContext.IndustryVersion == IndustryVersion.MotherAndBaby) return element.FindResource("MotherAndBabyBigCategory") as DataTemplate;
            else if(PosClientContext.IndustryVersion == IndustryVersion.Piano) return element.FindResource("PianoBigCategory") as DataTemplate;
            else return null;
        }
    }
}
