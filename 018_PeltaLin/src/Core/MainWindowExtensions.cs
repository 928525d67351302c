/*
 * Centers a WinForms Form or WPF Window on the application's main window: the first open Form, or
 * failing that the first WPF Window, that implements IMainWindow. The positioning itself is left
 * to that window, and nothing happens when no such window is found.
 */
using System.Windows;
using System.Windows.Forms;

namespace PeltaLin.Core {
    public static class MainWindowExtensions {

        private static IMainWindow GetMainWindow() {
            // Forms are searched first, so a Form implementing IMainWindow wins over a WPF window.
            foreach(Form form in System.Windows.Forms.Application.OpenForms) {
                if(form is IMainWindow) return form as IMainWindow;
            }

            foreach(Window window in System.Windows.Application.Current.Windows) {
                if(window is IMainWindow) return window as IMainWindow;
            }
            // 未获取到IMainWindow
            return null;
        }

        /// <summary>
        /// 设置Form居中位置为主窗口的中心点位置
        /// </summary>
        public static void WindowStartupLocationWithMainWindow(this Form form) {
            var mainWindow = GetMainWindow();
            if(mainWindow == null) {
                return;
            }

            mainWindow.WindowStartupLocationWithMainWindow(form);
        }

        /// <summary>
        /// 设置Window居中位置为主窗口的中心点位置
        /// </summary>
        public static void WindowStartupLocationWithMainWindow(this Window window) {
            var mainWindow = GetMainWindow();
            if(mainWindow == null) {
                return;
            }

            mainWindow.WindowStartupLocationWithMainWindow(window);
        }
    }
}
