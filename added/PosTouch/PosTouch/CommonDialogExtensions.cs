using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// The file dialogs' ShowDialogEx: shown modal over the active form, like FormExtensions.ShowDialogEx.
    /// </summary>
    public static class CommonDialogExtensions
    {
        public static DialogResult ShowDialogEx(this CommonDialog dialog)
        {
            if (dialog == null)
            {
                return DialogResult.None;
            }
            var owner = Form.ActiveForm;
            return owner != null && !owner.IsDisposed ? dialog.ShowDialog(owner) : dialog.ShowDialog();
        }
    }
}
