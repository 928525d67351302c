/*
 * Handles mouse presses on search text boxes defined in a resource dictionary, before the text box
 * processes them. Each handler finds a named popup and gives Win32 keyboard focus to the window
 * hosting it, differing only in the popup name.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor
{
    public partial class TicketItemResourcesEvent : ResourceDictionary
    {
        /// <summary>
        /// Win32 call that moves keyboard focus to the given window handle.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// 搜索文本框的预览按下事件，将焦点设置到弹出框所在的窗口。
        /// </summary>
        private void txtSearch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtSearch = sender as TextBox;

            // FindName searches the text box's name scope. If no "popup" is found, or it is not
            // hosted in an HwndSource, the next two lines throw.
            Popup popup = (Popup)txtSearch.FindName("popup");
            HwndSource hSource = PresentationSource.FromVisual(popup) as HwndSource;
            SetFocus(hSource.Handle);

        }

        private void txtGuiderSearch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtSearch = sender as TextBox;

            Popup popup = (Popup)txtSearch.FindName("popGuiders");
            HwndSource hSource = PresentationSource.FromVisual(popup) as HwndSource;
            SetFocus(hSource.Handle);

        }

        private void txtServicerSearch_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            TextBox txtSearch = sender as TextBox;

            Popup popup = (Popup)txtSearch.FindName("popServicers");
            HwndSource hSource = PresentationSource.FromVisual(popup) as HwndSource;
            SetFocus(hSource.Handle);

        }
    }
}
