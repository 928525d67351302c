namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Describes the split line drawn between list items; ListControl and ComboBoxOptions hold
    /// one, and the control styles read it.
    /// </summary>
    public class SplitLineInfo
    {
    }
}
