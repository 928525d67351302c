/*
 * Save returns success as a bool plus a message through out; IsValueChanged flags changed values.
 */
namespace PeltaLin.UIKit.Controls
{
    public interface ISettingHandler
    {
        bool Save(out string msg);

        bool IsValueChanged { get; }
    }
}
