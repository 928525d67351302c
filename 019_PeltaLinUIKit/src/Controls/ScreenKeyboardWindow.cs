/*
 * Builds a fixed-size 1024 by 328 window that cannot be resized and stays topmost; it hosts a
 * full-layout ScreenKeyboard in a single-cell Grid above a transparent strip 100 units high at the
 * top. The keyboard's CloseCallback closes the window, and a ScreenKeyboardDragMoveBehavior is
 * attached. Only code in this assembly can create an instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeltaLin.UIKit.Behaviors;

namespace PeltaLin.UIKit.Controls
{
  public class ScreenKeyboardWindow : NoActivateWindow
  {
    internal ScreenKeyboardWindow()
    {
      //透明区域用于拖拽
      //就不用设为设为子窗口就无法越过主窗口区域的恶心行为
      DragKeyboardArea = new Border()
      {
        Background = Brushes.Transparent,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment = VerticalAlignment.Top,
        Height = 100.0
      };
      ScreenKeyboard = new ScreenKeyboard();

      //放置元素的容器
      Grid grid = new Grid();
      // Both children share the Grid's single cell, and later children draw on top, so the
      // keyboard covers the strip where they overlap; the strip's Transparent brush, unlike a null
      // brush, still receives mouse hits.
      grid.Children.Add(DragKeyboardArea);
      grid.Children.Add(ScreenKeyboard);
      this.Content = grid;

      ScreenKeyboard.KeyboardLayoutType = KeyboardLayoutTypes.FullKeyboard;

      this.Width = 1024.0;
      this.Height = 328.0;

      //窗口不可使用近小化最大化
      ResizeMode = System.Windows.ResizeMode.NoResize;

      //自定义标题栏高度为0，这样无法拖拽最小化
      TitleBarHeight = 0.0;

      //不允许获取焦点
      this.Focusable = false;

      //允许显示任务栏
      ShowInTaskbar = true;

      Title = "键盘";

      //显示的时候, 不会使顶层窗口失活
      ShowActivated = false;

      //始终位于最顶层
      Topmost = true;

      this.Focusable = false;
      WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

      this.ScreenKeyboard.CloseCallback = () =>
      {
        Close();
      };

      //增加行为
      this.AddBehavior(new ScreenKeyboardDragMoveBehavior());
    }

    internal IntPtr? ActivateWindowHandle { get; set; }

    internal FrameworkElement DragKeyboardArea { get; private set; }

    internal ScreenKeyboard ScreenKeyboard { get; private set; }
  }
}
