/*
 * Sets up two WinForms pages, each with a window size, a window state and a view model, and each
 * builds its content by wrapping a view in an ElementHostView. LineUpPage is a fixed 360 by 371
 * normal window that uses the LineUpViewModel it is given. LeisureMainPage is a 1024 by 768 window
 * that uses LeisureViewModel.Current.
 */
using System.Windows.Forms;
using PosTouch.Views.ChildViews.Common;

namespace PosTouch.Views.Pages
{
    using System.Drawing;
    using System.Windows.Forms.Integration;
    using PosTouch.ViewModels.Common;
    using PosTouch.ViewModels.LeisurePage;
    using PosTouch.Views.ChildViews.LeisurePage;

    /// <summary>
    ///  叫号界面主界面
    /// </summary>
    internal class LineUpPage : BaseWinFormPage<ElementHostView>
    {
        public LineUpPage(LineUpViewModel lineUpViewModel)
            : base(true)
        {
            this.FormSize = new Size(360, 371);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = lineUpViewModel;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new LineUpView());
        }
    }

    /// <summary>
    /// 运动娱乐收银主界面窗体
    /// </summary>
    internal class LeisureMainPage : BaseWinFormPage<ElementHostView>
    {
        public LeisureMainPage()
            : base(true)
        {
            this.FormSize = new Size(1024, 768);

            // The main window opens maximized only when GlobalProperty.IsWinMax is set; otherwise
            // it keeps the 1024 by 768 normal size.
            if (GlobalProperty.IsWinMax)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                WindowState = FormWindowState.Normal;
            }
            this.PageViewModel = LeisureViewModel.Current;
            // CustomBackRender is turned on only for the main page, not for LineUpPage.
            this.CustomBackRender = true;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new MainPage());
        }
    }
}
