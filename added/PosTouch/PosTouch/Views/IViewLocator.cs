using System.Windows;
using System.Windows.Forms;

namespace PosTouch.Views
{
    /// <summary>
    /// Opens pages on top of each other and goes back through them.
    /// </summary>
    public interface IViewLocator
    {
        IPage CurrentPage { get; set; }

        Form GoWithForm(IWinFormPage page);

        Window GoWithWindow(IWPFPage page);

        void Back();

        void Back(int depth);

        void BackToMainPage();
    }
}
