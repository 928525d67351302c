using System.Windows.Forms;

namespace PosTouch
{
    /// <summary>
    /// Form sizes of the pages: Small pages are 1024 pixels wide, Large ones 1366 (ChineseFoodAddAppointmentPage
    /// picks its width and view by it).
    /// </summary>
    public enum PageSizeMode
    {
        Small,
        Large
    }

    /// <summary>
    /// The window settings the pages and windows share: the window state they open in (EditDomainWindow,
    /// ChineseFoodAddAppointmentPage) and the page size mode, Large on screens at least 1366 pixels wide.
    /// </summary>
    public static class BaseFormSetting
    {
        public static FormWindowState WindowState { get; set; } = FormWindowState.Maximized;

        public static PageSizeMode PageSizeMode
        {
            get { return Screen.PrimaryScreen != null && Screen.PrimaryScreen.Bounds.Width >= 1366 ? PageSizeMode.Large : PageSizeMode.Small; }
        }
    }
}
