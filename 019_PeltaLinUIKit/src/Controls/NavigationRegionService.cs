/*
 * Adapts a WPF Frame to the navigation-service interfaces. Back and forward queries and moves are
 * passed to the frame unchanged. Navigate sends Page instances straight to the frame and wraps any
 * other element in a new PageEx first. The two-argument Navigate assigns the view model as
 * DataContext and then takes the one-argument path.
 */
using System;
using System.Windows.Controls;
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    internal class NavigationRegionService : INavigationRegionService, INavigationService
    {
        private Frame _frame;

        internal NavigationRegionService(Frame frame)
        {
            if(frame == null)
            {
                throw new ArgumentNullException();
            }

            // The frame is fixed at construction and never replaced, so every member acts on the
            // same navigation journal.
            _frame = frame;
        }

        public bool CanGoBack => _frame.CanGoBack;

        public bool CanGoForward => _frame.CanGoForward;

        public void GoBack()
        {
            _frame.GoBack();
        }

        public void GoForward()
        {
            _frame.GoForward();
        }

        public void Navigate(FrameworkElement content)
        {
            if(content == null)
            {
                throw new ArgumentNullException();
            }

            //如果当前继续导航的目标页面为 WPF Library 中定义的一种 Page 类型, 则直接继续导航
            //否则走 PeltaLin.UIKit 中的导航, 其本质是适配.
            if(content is System.Windows.Controls.Page)
            {
                _frame.Navigate(content);
            }
            else
            {
                var page = new PageEx();
                page.Content = content;
                _frame.Navigate(page);
            }
        }

        public void Navigate(FrameworkElement content, object viewModel)
        {
            if(content == null)
            {
                throw new ArgumentNullException();
            }

            // The view model is set before navigation, so the content's bindings already see it; a
            // null view model is still assigned as a local value.
            content.DataContext = viewModel;
            Navigate(content);
        }
    }
}
