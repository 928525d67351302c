/*
 * Navigation contract with back and forward availability flags and navigation to a
 * FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public interface INavigationService
    {
        bool CanGoBack { get; }
        bool CanGoForward { get; }

        void GoBack();

        void GoForward();

        void Navigate(FrameworkElement content);


    }
}
