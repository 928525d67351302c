using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The Windows Forms counterpart of WindowExtensions.ShowDialogEx: the form goes on the dialog stack
    /// (so SetActiveToCurrentDialog and ShowTopDialogView find it while it is modal) and is shown as a
    /// modal dialog over the active form.
    /// </summary>
    public static class FormExtensions
    {
        public static DialogResult ShowDialogEx(this Form form)
        {
            if (form == null)
            {
                return DialogResult.None;
            }
            WindowExtensions.dialogList.Push(form);
            var owner = Form.ActiveForm;
            return owner != null && owner != form && !owner.IsDisposed ? form.ShowDialog(owner) : form.ShowDialog();
        }
    }
}
