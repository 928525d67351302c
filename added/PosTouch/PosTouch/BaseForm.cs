using System.Windows.Forms;
using PeltaLin;

namespace PosTouch
{
    /// <summary>
    /// Base of PosTouch's full-screen Windows Forms windows (the cashier, member, deposit and order
    /// windows): the members these forms call on it.
    /// </summary>
    public class BaseForm : Form
    {
        /// <summary>Text the scanner or keyboard search typed into the form.</summary>
        public virtual string SearchText { get; set; }

        /// <summary>The input the search text goes to.</summary>
        public virtual IInputElement InputElement { get; set; }
    }
}
