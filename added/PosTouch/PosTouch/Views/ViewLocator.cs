using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;

namespace PosTouch.Views
{
    /// <summary>
    /// Keeps the open pages as a stack: a page opened with GoWithForm/GoWithWindow goes on top, Back
    /// closes the top page(s), BackToMainPage closes all but the first.
    /// </summary>
    public class ViewLocator : IViewLocator
    {
        private readonly Stack<IPage> pages = new Stack<IPage>();

        /// <summary>
        /// The page a going page named as current while it went (StockTemplatePage: its window
        /// opens beside the pages and leaves the page before it current).
        /// </summary>
        private IPage keptCurrentPage;

        /// <summary>
        /// The top page. Set while a page goes (in its GoPage), it keeps the page given current:
        /// the going page's window opens but the page is not put on top of the others.
        /// </summary>
        public IPage CurrentPage
        {
            get { return pages.Count == 0 ? null : pages.Peek(); }
            set { keptCurrentPage = value; }
        }

        public Form GoWithForm(IWinFormPage page)
        {
            Go(page);
            return page.CurrentForm;
        }

        public Window GoWithWindow(IWPFPage page)
        {
            Go(page);
            return page.CurrentWindow;
        }

        private void Go(IPage page)
        {
            keptCurrentPage = null;
            if (page.GoPage(this, pages) && (keptCurrentPage == null || keptCurrentPage == page))
            {
                pages.Push(page);
            }
            keptCurrentPage = null;
        }

        public void Back()
        {
            Back(1);
        }

        public void Back(int depth)
        {
            for (int i = 0; i < depth && pages.Count > 0; i++)
            {
                Close(pages.Pop());
            }
        }

        public void BackToMainPage()
        {
            Back(pages.Count - 1);
        }

        private static void Close(IPage page)
        {
            if (page is IWinFormPage winFormPage)
            {
                winFormPage.CurrentForm?.Close();
            }
            else if (page is IWPFPage wpfPage)
            {
                wpfPage.CurrentWindow?.Close();
            }
        }
    }

    /// <summary>
    /// The program's one view locator.
    /// </summary>
    public static class ViewLocatorFactory
    {
        private static readonly IViewLocator viewLocator = new ViewLocator();

        public static IViewLocator GetViewLocator()
        {
            return viewLocator;
        }
    }
}
