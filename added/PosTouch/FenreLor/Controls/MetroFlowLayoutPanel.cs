using System.Windows.Forms;

namespace FenreLor.Controls
{
    /// <summary>
    /// Flow panel of PosTouch's Windows Forms views that lists item views (categories, records, print tags).
    /// </summary>
    public class MetroFlowLayoutPanel : FlowLayoutPanel
    {
    }
}
