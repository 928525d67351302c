/*
 * Wraps Win32 calls for Windows Forms: simulating a key press, showing or hiding the taskbar, and
 * adding a drop shadow to a form's window class.
 */
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Windows.Forms;

namespace PosTouch
{
	public class NativeMethodHelper
	{
		public static void KeyPress(Keys key)
		{
			// Flag 0 presses the key and flag 2 (KEYEVENTF_KEYUP) releases it; without the second
			// call the key stays held.
			NativeMethods.keybd_event((byte)key, 0, 0, 0);
			NativeMethods.keybd_event((byte)key, 0, 2, 0);
		}

		public static void ShowTaskBar()
		{
			try
			{
				// Shell_TrayWnd is the taskbar's window class and 5 is SW_SHOW; errors are logged,
				// not rethrown.
				IntPtr intPtr = NativeMethods.FindWindowA("Shell_TrayWnd", string.Empty);
				NativeMethods.ShowWindow(intPtr, 5);
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("显示任务栏异常：" + ex.ToString());
			}
		}

		public static void HideTaskBar()
		{
			try
			{
				IntPtr intPtr = NativeMethods.FindWindowA("Shell_TrayWnd", string.Empty);
				// 0 is SW_HIDE.
				NativeMethods.ShowWindow(intPtr, 0);
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync("隐藏任务栏异常：" + ex.ToString());
			}
		}

		public static void SetClassLong(Form form)
		{
			// -26 is GCL_STYLE; OR-ing 0x20000 (CS_DROPSHADOW) keeps the existing class styles.
			int classLong = NativeMethods.GetClassLong(form.Handle, -26);
			classLong |= 0x20000;
			NativeMethods.SetClassLong(form.Handle, -26, classLong);
		}
	}
}
