/*
 * Entry point with two modes. With a /cmd or -cmd argument it opens no window: it connects to a
 * running instance's RemoteServer, invokes one command and reports the outcome on the console.
 * Otherwise a named mutex allows only one UI instance. That instance initializes storage, shows
 * DownloadForm when VerifyCEF fails, initializes CEF and runs MainForm.
 */
using Xilium.CefGlue;
using PeltaLin.Client.Download;
using PeltaLin.Comm;
using PeltaLin.Comm.Remote;
using PeltaLin.Comm.Sqlite;
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;


namespace PeltaLin.Client
{
	static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main(params string[] args)
		{
			var dicArgs = Program.ParseArgs(args);
			string cmd;
			// /cmd is looked up before -cmd, and keys compare case-insensitively, so /CMD=refresh
			// works too.
			if (!dicArgs.TryGetValue("/cmd", out cmd))
			{
				dicArgs.TryGetValue("-cmd", out cmd);
			}

			if (cmd != null)
			{
				try
				{
					// ExecuteCommand does nothing for an unrecognised command, and the success
					// line is still printed.
					Program.ExecuteCommand(cmd, dicArgs);
					Console.WriteLine(string.Format("指令（{0}）执行成功！", cmd));
				}
				catch (Exception ex)
				{
					LogUtils.LogError(ex);
					Console.WriteLine(string.Format("指令（{0}）执行失败，错误信息：{1}！", cmd, ex.Message));
				}
			}
			else
			{
				bool createNew;
				// initiallyOwned is true, so the first process holds the mutex until Start returns
				// and then releases it. A second launch without /cmd gets createNew false and only
				// shows a message.
				var mutex = new Mutex(true, "PELTALIN_HELPER_MX_DAFSDJDI", out createNew);

				if (createNew)
				{
					try
					{
						Start(dicArgs);
					}
					finally
					{
						mutex.ReleaseMutex();
					}
				}
				else
				{
					MessageBox.Show("已经有一个进程正在执行！");
				}
			}
		}

		/// <summary>
		/// 解析命令行参数
		/// </summary>
		static Dictionary<string, string> ParseArgs(params string[] args)
		{
			// Splits each argument at its first '='; the key is trimmed and the value kept as is.
			// An argument with no '=', or one starting with '=', becomes a whole key with a null
			// value, and later duplicates overwrite earlier ones. For example, /cmd=refresh maps
			// /cmd to refresh, and /debug maps to null.
			var dictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var item in args)
			{
				var pos = item.IndexOf('=');

				string key, value;
				if (pos > 0)
				{
					key = item.Substring(0, pos).Trim();
					value = item.Substring(pos + 1);
				}
				else
				{
					key = item.Trim();
					value = null;
				}

				dictionary[key] = value;
			}

			return dictionary;
		}

		/// <summary>
		/// 指令调用
		/// </summary>
		static void ExecuteCommand(string command, Dictionary<string, string> dicArgs)
		{
			// startTool and refresh map to the two RemoteCommandService methods. The connection
			// name must equal the one MainForm starts its RemoteServer with.
			string method = null;
			if (SysUtils.EqualString(command, "startTool"))
			{
				method = "StartWebTool";
			}
			else if (SysUtils.EqualString(command, "refresh"))
			{
				method = "ForceRefresh";
			}

			if (method != null)
			{
				using (var client = new RemoteClient())
				{
					client.Connect("PELTALIN_HELPER_SM_OISDJFAK");
					client.Invoke("RemoteCommandService", method);
				}
			}
		}

		private static void Start(Dictionary<string, string> dicArgs)
		{
			// /debug only has to be present, in any letter case; its value is ignored.
			var isDebug = dicArgs.ContainsKey("/debug");

			Initialize();

			Application.ThreadException += Application_ThreadException;

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			var cancel = false;
			// When VerifyCEF fails, DownloadForm is shown modally. Only a Cancel result stops
			// startup; any other result goes on to InitCEF.
			if (!CefWebApp.VerifyCEF())
			{
				using (var form = new DownloadForm())
				{
					if (form.ShowDialog() == DialogResult.Cancel)
					{
						cancel = true;
					}
				}
			}

			if (!cancel)
			{
				CefWebApp.InitCEF();
				Application.Run(new MainForm(isDebug));
			}
		}

		/// <summary>
		/// Exceptions on the UI thread are logged and shown in a message box instead of ending the
		/// process.
		/// </summary>
		static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			LogUtils.LogError(e.Exception);
			MessageBox.Show(e.Exception.Message);
		}

		private static void Initialize()
		{
			SqliteHelper.Initialize();
			ObjectInitializer.Initialize();
		}
	}
}
