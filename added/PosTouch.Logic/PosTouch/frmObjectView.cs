using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// Shows an object's properties (WindowExtensions.ShowTopDialogView shows the top modal dialog
    /// with it).
    /// </summary>
    public class frmObjectView : Form
    {
        public frmObjectView(object target)
        {
            Text = target?.GetType().FullName;
            Width = 600;
            Height = 700;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = target });
        }

        public static void ShowView(object target)
        {
            using (var form = new frmObjectView(target))
            {
                form.ShowDialog();
            }
        }
    }
}
