/*
 * A setting item whose content is a caller-supplied WPF element.
 */
namespace PeltaLin.Domain.Objects
{
    public class CustomSettingItem : BaseSettingItem
    {
        public System.Windows.FrameworkElement Content { get; set; }
    }
}
