/*
 * Runs the main WinForms window around an embedded CEF browser, webContainer, and connects it to
 * local services. The constructor hides the address bar outside debug mode and registers device
 * and print controllers on an HttpServer. It also starts a RemoteServer exposing
 * RemoteCommandService and installs CommandHandler, so page queries are answered through that
 * server's MockRequest. Key presses from both the form and the browser go to ProcessKeyboard.
 * Maximize and restore are done by hand: PrepareForMaximize swaps the border for a custom
 * FormHeader and fills the screen, and PrepareForRestore undoes this using normalLocation and
 * normalSize. Those bounds are loaded in OnLoad and saved as JSON on closing.
 */
using Xilium.CefGlue;
using PeltaLin.Client.Controls;
using PeltaLin.Comm;
using PeltaLin.Comm.Http;
using PeltaLin.Comm.Remote;
using PeltaLin.Comm.Serialize;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PeltaLin.Client
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Custom title bar, visible only while the form is maximized, because the maximized form
		/// has no border of its own.
		/// </summary>
		private FormHeader header;
		/// <summary>
		/// Answers browser queries through MockRequest in CommandHandler.OnQuery; DeviceController
		/// and PrintController are registered on it in the constructor.
		/// </summary>
		private HttpServer server;
		/// <summary>
		/// Listens under the same name that Program.ExecuteCommand connects to, so a later
		/// command-line launch can call StartWebTool or ForceRefresh on this form.
		/// </summary>
		private RemoteServer cmdServer;
		/// <summary>
		/// Position the window returns to on restore. It is captured before maximizing and after
		/// saved bounds are applied, and SaveBounds writes it out when the form closes maximized.
		/// </summary>
		private Point normalLocation;
		private Size normalSize;

		#region 公开方法

		/// <summary>
		/// isDebug keeps the address bar and its buttons visible; otherwise they are hidden and the
		/// browser moves up to take their space.
		/// </summary>
		public MainForm(bool isDebug)
		{
			this.InitializeComponent();
			this.SuspendLayout();
			this.InitHeaderControl();
			if (!isDebug)
			{
				Control[] controls = new Control[]{
					this.lblUrl,
					this.txtUrl,
					this.btnGo,
					this.btnRefresh,
					this.btnOpenWebTool
				};

				foreach (var control in controls)
				{
					control.Visible = false;
				}

				// Bottom, not Height, is used so the browser still reaches its old bottom edge
				// when its top moves to 0. With the designer values, Y 63 and height 609 become Y
				// 0 and height 672.
				var width = this.webContainer.Width;
				var height = this.webContainer.Bottom;
				this.webContainer.SetBounds(0, 0, width, height, BoundsSpecified.Y | BoundsSpecified.Height);
			}
			this.ResumeLayout();

			this.server = new HttpServer();
			this.server.RegisterProvider(new Business.Controller.DeviceController());
			this.server.RegisterProvider(new Business.Controller.PrintController());

			// This name must match the one Program.ExecuteCommand connects with, or command-line
			// instructions will not reach this instance.
			this.cmdServer = new RemoteServer("PELTALIN_HELPER_SM_OISDJFAK");
			this.cmdServer.RegisterService(new RemoteCommandService(this));
			this.cmdServer.Start();

			// The designer leaves BrowserSettings null, so a fresh CefBrowserSettings is supplied
			// before the handler is set.
			this.webContainer.BrowserSettings = new CefBrowserSettings();
			this.webContainer.SetHandler(new CommandHandler(this));

			// Centres the first show; ResumeBounds in OnLoad may then move the window elsewhere.
			this.StartPosition = FormStartPosition.CenterScreen;
		}


		/// <summary>
		/// 启动指助手
		/// </summary>
		public bool StartWebTool()
		{
			// Returns false only when the window handle does not exist yet or the form is
			// disposed. From a thread other than the UI thread, it queues itself with BeginInvoke
			// and returns true before OpenTool has actually run.
			if (this.IsHandleCreated && (!this.IsDisposed))
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new Action(() =>
					{
						this.StartWebTool();
					}));
				}
				else
				{
					this.webContainer.OpenTool();
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// 强制刷新
		/// </summary>
		public void ForceRefresh()
		{
			// Uses the same thread hop as StartWebTool; a call made before the handle exists or
			// after disposal does nothing.
			if (this.IsHandleCreated && (!this.IsDisposed))
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new Action(() =>
					{
						this.ForceRefresh();
					}));
				}
				else
				{
					this.webContainer.Browser.ReloadIgnoreCache();
				}
			}
		}
		#endregion

		#region 私有方法

		/// <summary>
		/// Builds a 30-pixel header across the client width, anchored left, top and right so it
		/// stretches with the form. It starts hidden and is shown by PrepareForMaximize.
		/// </summary>
		private void InitHeaderControl()
		{
			this.header = new FormHeader();
			this.header.Location = new Point(0, 0);
			this.header.Size = new Size(this.ClientSize.Width, 30);
			this.header.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			// The form may have no icon, so a bitmap is taken only when one is set.
			if (this.Icon != null)
			{
				this.header.Icon = this.Icon.ToBitmap();
			}
			this.header.Title = this.Text;
			this.header.Visible = false;
			this.header.MinClick += this.Header_MinClick;
			this.header.RestoreClick += this.Header_RestoreClick;
			this.header.CloseClick += this.Header_CloseClick;
			this.header.TitleDoubleClick += Header_TitleDoubleClick;

			this.Controls.Add(this.header);
		}

		/// <summary>
		/// The header is shown only while maximized, so double-clicking its title, like its restore
		/// button, returns the window to its normal bounds.
		/// </summary>
		private void Header_TitleDoubleClick(object sender, EventArgs e)
		{
			this.PrepareForRestore();
		}

		private void Header_CloseClick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void Header_RestoreClick(object sender, EventArgs e)
		{
			this.PrepareForRestore();
		}

		private void Header_MinClick(object sender, EventArgs e)
		{
			// Minimizing goes through WindowState directly; the header stays as it is, ready for
			// when the window comes back.
			this.WindowState = FormWindowState.Minimized;
		}

		[DllImport("user32.dll", EntryPoint = "SetWindowPos", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags);

		/// <summary>
		/// Stores the bounds as JSON under the formLocation key. When maximized, the remembered
		/// normal rectangle is saved with IsMaximized true, so the next start restores that
		/// rectangle and then maximizes again.
		/// </summary>
		private void SaveBounds()
		{
			var repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

			var location = new FormLocation();
			if (this.WindowState == FormWindowState.Maximized)
			{
				location.IsMaximized = true;
				location.X = this.normalLocation.X;
				location.Y = this.normalLocation.Y;
				location.Width = this.normalSize.Width;
				location.Height = this.normalSize.Height;
			}
			else
			{
				location.IsMaximized = false;
				location.X = this.Left;
				location.Y = this.Top;
				location.Width = this.Width;
				location.Height = this.Height;
			}

			var json = JsonSerializer.Serialize(location);
			repository.Set("formLocation", json, "");
		}

		/// <summary>
		/// Applies the bounds stored by SaveBounds. With no stored value, the form opens maximized.
		/// A stored rectangle is applied only if both width and height are positive. If nothing was
		/// applied (bad size, null result, or a parse error, which is logged), the current bounds
		/// become the normal ones.
		/// </summary>
		private void ResumeBounds()
		{
			var repository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
			var json = repository.GetValue("formLocation");
			var setted = false;
			if (string.IsNullOrEmpty(json))
			{
				this.PrepareForMaximize();
				setted = true;
			}
			else
			{
				try
				{
					var location = JsonSerializer.Deserialize<FormLocation>(json);
					if (location != null)
					{
						if ((location.Width > 0) && (location.Height > 0))
						{
							this.SetBounds(location.X, location.Y, location.Width, location.Height, BoundsSpecified.All);
							this.normalLocation = this.Location;
							this.normalSize = this.Size;
							setted = true;
						}

						// Maximizing after SetBounds lets PrepareForMaximize record the restored
						// rectangle as normal. For example, a stored 100,50 at 1024x700 with
						// IsMaximized true opens full screen and later restores to 100,50 at
						// 1024x700.
						if (location.IsMaximized)
						{
							this.PrepareForMaximize();
						}
					}
				}
				catch (Exception ex)
				{
					LogUtils.LogError(ex);
				}
			}

			if (!setted)
			{
				this.normalLocation = this.Location;
				this.normalSize = this.Size;
			}
		}

		/// <summary>
		/// Runs action on the UI thread, re-posting itself through BeginInvoke when needed. It does
		/// nothing before the handle exists or after disposal, and a null action is skipped.
		/// </summary>
		void DoFormAction(Action action)
		{
			if (this.IsHandleCreated && (!this.IsDisposed))
			{
				if (this.InvokeRequired)
				{
					this.BeginInvoke(new Action<Action>(DoFormAction), action);
				}
				else
				{
					if (action != null) { action(); }
				}
			}
		}

		/// <summary>
		/// 处理键盘消息
		/// </summary>
		bool ProcessKeyboard(Keys key)
		{
			// Returns true for the four keys it handles, which lets KeyboardHandler tell the
			// browser the key was consumed. Each action goes through DoFormAction so it runs on
			// the UI thread whichever thread the key came from. Escape restores only when the form
			// is maximized.
			if (key == Keys.Escape)
			{
				this.DoFormAction(() =>
				{
					if (this.WindowState == FormWindowState.Maximized)
					{
						this.PrepareForRestore();
					}
				});
				return true;
			}
			else if (key == Keys.F5)
			{
				this.DoFormAction(() =>
				{
					this.ForceRefresh();
				});
				return true;
			}
			else if (key == Keys.F12)
			{
				this.DoFormAction(() =>
				{
					this.StartWebTool();
				});
				return true;
			}
			else if (key == (Keys.Alt | Keys.F4))
			{
				this.DoFormAction(() =>
				{
					this.Close();
				});
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Saves the normal bounds, drops the border and shows the header. It then pushes pnlMain
		/// below the header and sizes the form to the full bounds of its current screen, not just
		/// the working area.
		/// </summary>
		private void PrepareForMaximize()
		{
			this.normalLocation = this.Location;
			this.normalSize = this.Size;
			this.SuspendLayout();
			this.FormBorderStyle = FormBorderStyle.None;
			this.header.Visible = true;
			// The Top == 0 check stops the panel from being shifted twice. With the header 30 high
			// and the panel at 0, headerHeight is 30, so the panel moves to 30 and loses 30 pixels
			// of height.
			if (this.pnlMain.Top == 0)
			{
				var headerHeight = this.header.Bottom - this.pnlMain.Top;
				this.pnlMain.SetBounds(this.pnlMain.Left, this.header.Bottom, this.pnlMain.Width, this.pnlMain.Height - headerHeight, BoundsSpecified.Y | BoundsSpecified.Height);
			}
			var screen = Screen.FromControl(this);
			this.Bounds = new Rectangle(screen.Bounds.X, screen.Bounds.Y, screen.Bounds.Width, screen.Bounds.Height);
			this.WindowState = FormWindowState.Maximized;

			this.ResumeLayout();
		}

		/// <summary>
		/// Reverses PrepareForMaximize. It restores the sizable border and icon, hides the header,
		/// and moves pnlMain back to 0 while adding its old Top to its height (30 back to 0 gives
		/// 30 pixels more). Finally it returns the form to normalLocation and normalSize.
		/// </summary>
		private void PrepareForRestore()
		{
			this.SuspendLayout();
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.Icon = Properties.Resource.peltalin;
			this.ShowIcon = true;
			this.header.Visible = false;
			if (this.pnlMain.Top > 0)
			{
				this.pnlMain.SetBounds(this.pnlMain.Left, 0, this.pnlMain.Width, this.pnlMain.Height + this.pnlMain.Top, BoundsSpecified.Y | BoundsSpecified.Height);
			}

			this.StartPosition = FormStartPosition.Manual;
			this.DesktopBounds = new Rectangle(this.normalLocation, this.normalSize);
			this.WindowState = FormWindowState.Normal;
			this.ResumeLayout();
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MINMAXINFO
		{
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct POINT
		{
			public int x;
			public int y;
		}

		/// <summary>
		/// Looks at message 0x112 before default handling and clears the low four bits of WParam
		/// first, so 0xF032 compares as 0xF030. Code 0xF030 while not maximized runs
		/// PrepareForMaximize, and 0xF120 while maximized runs PrepareForRestore. base.WndProc
		/// still runs afterwards in every case.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x112)
			{
				int code = (m.WParam.ToInt32() & 0xFFF0);
				if (code == 0xF030 && this.WindowState != FormWindowState.Maximized)
				{
					this.PrepareForMaximize();
				}
				else if (code == 0xF120 && this.WindowState == FormWindowState.Maximized)
				{
					this.PrepareForRestore();
				}
			}

			base.WndProc(ref m);
		}


		/// <summary>
		/// The designer sets KeyPreview, so the form sees keys before its child controls. Only
		/// KeyCode is passed, which drops modifier bits.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			this.ProcessKeyboard(e.KeyCode);
		}

		/// <summary>
		/// The cast requires webContainer.Client to be a CefWebClientEx. Bounds are restored here,
		/// once the handle exists, so the window appears at its saved place.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			((CefWebClientEx)this.webContainer.Client).SetKeyboardHandler(new KeyboardHandler(this));
			this.ResumeBounds();
		}

		/// <summary>
		/// Each close that reaches here asks for confirmation, whether it came from the header,
		/// Alt+F4 or the system menu. Bounds are saved only after OK.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);

			if (MessageBox.Show("您确定要关闭示例收银台？", "信息", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
			{
				e.Cancel = true;
				return;
			}

			this.SaveBounds();
		}
		#endregion

		#region 控件事件处理

		private void btnGo_Click(object sender, EventArgs e)
		{
			var url = this.txtUrl.Text;
			// Only an empty box is refused; text made only of spaces passes this check and gets
			// the prefix.
			if (string.IsNullOrEmpty(url))
			{
				MessageBox.Show("请输入URL地址！");
				return;
			}

			if ((!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
				&& (!url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				&& (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				)
			{
				url = "http://" + url;
				this.txtUrl.Text = url;
			}

			this.webContainer.NavigateTo(url);
		}

		private void btnOpenWebTool_Click(object sender, EventArgs e)
		{
			this.webContainer.OpenTool();
		}

		/// <summary>
		/// Enter in the address box does the same as the Go button.
		/// </summary>
		private void txtUrl_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				this.btnGo_Click(sender, e);
			}
		}

		/// <summary>
		/// Performs the same cache-ignoring reload as ForceRefresh, but without the thread and
		/// handle checks, since a click arrives on the UI thread.
		/// </summary>
		private void btnRefresh_Click(object sender, EventArgs e)
		{
			this.webContainer.Browser.ReloadIgnoreCache();
		}
		#endregion

		/// <summary>
		/// 清空资源
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hands browser key-downs to ProcessKeyboard before the page sees them, so the shortcuts
		/// work while the browser has focus.
		/// </summary>
		private class KeyboardHandler : CefKeyboardHandler
		{
			private MainForm form;

			public KeyboardHandler(MainForm form)
			{
				this.form = form;
			}

			protected override bool OnPreKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent, out bool isKeyboardShortcut)
			{
				isKeyboardShortcut = false;

				// Only raw and translated key-down events are checked. Returning ProcessKeyboard's
				// result lets a handled shortcut be consumed instead of reaching the page.
				if ((keyEvent.EventType == CefKeyEventType.RawKeyDown) || (keyEvent.EventType == CefKeyEventType.KeyDown))
				{
					// WindowsKeyCode carries a Windows virtual-key code, which the Keys enum
					// shares, so F5 casts to Keys.F5. CEF modifier flags are then folded in as
					// Keys bits.
					var key = (Keys)keyEvent.WindowsKeyCode;
					if ((keyEvent.Modifiers & CefEventFlags.AltDown) != 0)
					{
						key = key | Keys.Alt;
					}

					if ((keyEvent.Modifiers & CefEventFlags.ControlDown) != 0)
					{
						key = key | Keys.Control;
					}

					if ((keyEvent.Modifiers & CefEventFlags.ShiftDown) != 0)
					{
						key = key | Keys.Shift;
					}

					return this.form.ProcessKeyboard(key);
				}
				return false;
			}
			/// <summary>
			/// Declining every key here leaves anything OnPreKeyEvent did not consume to CEF's
			/// default handling.
			/// </summary>
			protected override bool OnKeyEvent(CefBrowser browser, CefKeyEvent keyEvent, IntPtr osEvent)
			{
				return false;
			}
		}

		/// <summary>
		/// Answers message-router queries sent by the page and routes them to the form's
		/// HttpServer.
		/// </summary>
		private class CommandHandler : Xilium.CefGlue.Wrapper.CefMessageRouterBrowserSide.Handler
		{
			private MainForm form;

			public CommandHandler(MainForm form)
			{
				this.form = form;
			}
			public override bool OnQuery(CefBrowser browser, CefFrame frame, long queryId, String request, bool persistent, Xilium.CefGlue.Wrapper.CefMessageRouterBrowserSide.Callback callback)
			{
				// The request is split on a CR LF followed by #p#. Part 0 is the token, part 1 the
				// method name and part 2 the JSON parameters.
				var args = request.Split(new string[] { "\r\n#p#" }, StringSplitOptions.None);
				// More than three parts are required; a request ending with the separator, such as
				// token, method, JSON and an empty fourth part, passes. Fewer parts return false,
				// leaving the query unhandled.
				if (args.Length > 3)
				{
					var token = args[0];
					if (string.Equals(token, "PeltaLinApiRequestDoInvoke", StringComparison.OrdinalIgnoreCase))
					{
						var method = args[1];
						var jsonParameters = args[2];
						try
						{
							var json = JsonSerializer.Serialize(this.form.server.MockRequest(method, jsonParameters));
							callback.Success(json);
						}
						catch (ArgumentOutOfRangeException ex)
						{
							callback.Failure(404, ex.Message);
						}
						catch (Exception exx)
						{
							callback.Failure(500, exx.Message);
						}
					}
					else
					{
						// A wrong token is still claimed, by returning true, but fails with 404
						// naming that token.
						callback.Failure(404, String.Format("方法“{0}”不存在！", token));
					}
				}
				else
				{
					return false;
				}
				return true;
			}
		}
	}

	/// <summary>
	/// Exposes StartWebTool and ForceRefresh to other processes under the name
	/// RemoteCommandService, which Program.ExecuteCommand invokes. Each call is forwarded to the
	/// form, which moves to its UI thread itself.
	/// </summary>
	class RemoteCommandService : RemoteService
	{
		private MainForm form;

		public RemoteCommandService(MainForm form)
			: base("RemoteCommandService")
		{
			this.form = form;
		}

		[RemoteMethod]
		public bool StartWebTool()
		{
			return this.form.StartWebTool();
		}

		[RemoteMethod]
		public void ForceRefresh()
		{
			this.form.ForceRefresh();
		}
	}

	/// <summary>
	/// Shape of the JSON stored under formLocation. X, Y, Width and Height are always the normal,
	/// unmaximized bounds.
	/// </summary>
	class FormLocation
	{
		public bool IsMaximized { get; set; }
		public int X { get; set; }
		public int Y { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
	}
}
