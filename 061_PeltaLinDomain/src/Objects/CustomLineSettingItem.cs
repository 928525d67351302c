/*
 * A setting item whose row is supplied as a WPF element.
 */
namespace PeltaLin.Domain.Objects
{
    public class CustomLineSettingItem : BaseSettingItem
    {
        public System.Windows.FrameworkElement LineElement { get; set; }
    }
}
