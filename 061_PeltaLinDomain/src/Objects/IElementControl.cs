/*
 * The visual state of an item's control: visibility, enabled flag and WPF style.
 */
namespace PeltaLin.Domain.Objects
{
    public interface IElementControl
    {
        System.Windows.Visibility Visibility { get; set; }
        bool IsEnable { get; set; }
        System.Windows.Style Style { get; set; }
    }
}
