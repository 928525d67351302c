/*
 * Guards a WinForms barcode text box against scanners that type through an input method editor, so
 * the barcode the business logic receives is built from raw keystrokes. Raw keyboard input from
 * the global message window is buffered per device while the box has focus. When the scanner
 * detector flags scanner input, the guard disables the box's IME and swallows its ordinary
 * keyboard and IME messages. On Enter, the buffered text replaces the box text and the submit
 * callback runs, either at once or after a 100 ms timer. A version counter makes resets and
 * delayed submits that were queued earlier but have gone stale do nothing.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PosBar;
using PeltaLin.Core.Platform.Windows;
using PeltaLin.Core.Platform.Windows.RawInput;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.ScanGun;

namespace PosTouch
{
    /// <summary>
    /// WinForms 扫码输入防护：抑制扫码枪带入的 IME 组合输入，只把原始扫码文本提交给业务逻辑。
    /// </summary>
    public sealed class WinFormScannerImeGuard : IDisposable
    {
        /// <summary>
        /// Standard Win32 message and virtual-key values, compared against raw input and against
        /// the messages the text box forwards.
        /// </summary>
        private const int WM_INPUT = 0x00FF;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;
        private const int WM_CHAR = 0x0102;
        private const int WM_DEADCHAR = 0x0103;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_SYSKEYUP = 0x0105;
        private const int WM_SYSCHAR = 0x0106;
        private const int WM_SYSDEADCHAR = 0x0107;
        private const int WM_IME_COMPOSITION = 0x010F;
        private const int WM_IME_CHAR = 0x0286;
        private const int WM_IME_KEYDOWN = 0x0290;
        private const int WM_IME_KEYUP = 0x0291;
        private const int VK_RETURN = 0x0D;
        /// <summary>
        /// When a buffer already holding this many characters gets another one, the buffer is
        /// emptied and that scan can no longer submit.
        /// </summary>
        private const int MaxBarcodeLength = 1024;
        private const int SubmitAfterInputDrainedDelay = 100;

        private readonly StringBuilder rawBarcodeText = new StringBuilder();
        private readonly WatermakTextBox textBox;
        private readonly Action submitAction;
        private readonly ScanGunDevice scanGunDevice;
        private readonly bool submitAfterInputDrained;

        /// <summary>
        /// Raw input device that is currently filling the buffer; keystrokes from any other device
        /// reset the buffer and start a new scan.
        /// </summary>
        private RawInputDeviceHandle candidateDeviceHandle;
        private ImeMode originalImeMode;
        private bool hasCandidateDevice;
        private bool scannerInputActive;
        private bool scannerInputSubmitted;
        private bool barcodeOverflow;
        private bool imeModeChanged;
        /// <summary>
        /// Bumped by every reset and every queued action; a queued reset or delayed submit runs
        /// only if the value it captured still matches.
        /// </summary>
        private int resetVersion;
        private bool disposed;
        private System.Windows.Forms.Timer submitDelayTimer;

        public WinFormScannerImeGuard(WatermakTextBox textBox, Action submitAction, bool submitAfterInputDrained = false)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException("textBox");
            }

            if (submitAction == null)
            {
                throw new ArgumentNullException("submitAction");
            }

            this.textBox = textBox;
            this.submitAction = submitAction;
            this.submitAfterInputDrained = submitAfterInputDrained;
            this.scanGunDevice = new ScanGunDevice();

            // Raw keyboard input is requested before subscribing, so the handler gets WM_INPUT for
            // keystrokes aimed at the box.
            GlobalMessageWindow.ListenKeyboardRawMsg();
            GlobalMessageWindow.MessageReceived += GlobalMessageWindow_MessageReceived;
            this.textBox.MessageWndProc += TextBox_MessageWndProc;
            this.textBox.Leave += TextBox_Leave;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            GlobalMessageWindow.MessageReceived -= GlobalMessageWindow_MessageReceived;
            textBox.MessageWndProc -= TextBox_MessageWndProc;
            textBox.Leave -= TextBox_Leave;
            DisposeSubmitDelayTimer();
            // Restores the saved IME mode if the guard had changed it.
            ResetScanState();
        }

        private System.IntPtr GlobalMessageWindow_MessageReceived(System.IntPtr hwnd, int msg, System.IntPtr wParam, System.IntPtr lParam, ref bool handled)
        {
            // Raw input is used only while this box is focused, visible and enabled, and not after
            // another listener has handled it.
            if (disposed || handled || msg != WM_INPUT || !textBox.Focused || !textBox.Visible || !textBox.Enabled)
            {
                return System.IntPtr.Zero;
            }

            RawInputKeyboardData keyboardData;
            try
            {
                keyboardData = WindowsRawInputData.FromHandle(lParam) as RawInputKeyboardData;
            }
            catch
            {
                return System.IntPtr.Zero;
            }

            if (keyboardData == null)
            {
                return System.IntPtr.Zero;
            }

            // A key counts as down when the Up flag is clear; both edges of each key pass through,
            // including both edges of Enter.
            bool keyDown = (keyboardData.Keyboard.Flags & RawKeyboardFlags.Up) == RawKeyboardFlags.None;
            int virtualKey = keyboardData.Keyboard.VirutalKey;
            RawInputDeviceHandle deviceHandle = keyboardData.Header.DeviceHandle;

            // In delayed-submit mode, every raw input between submission and the timer firing is
            // ignored, so trailing keys cannot start a new scan.
            if (submitAfterInputDrained && scannerInputSubmitted)
            {
                return System.IntPtr.Zero;
            }

            // A new device, or a non-Enter key press after a submission, begins a fresh scan with
            // an empty buffer.
            if (!hasCandidateDevice || !candidateDeviceHandle.Equals(deviceHandle) || (scannerInputSubmitted && keyDown && virtualKey != VK_RETURN))
            {
                ResetScanState();
                candidateDeviceHandle = deviceHandle;
                hasCandidateDevice = true;
            }

            if (keyDown && virtualKey != VK_RETURN && !barcodeOverflow)
            {
                // Only key-down edges add text, and control characters from the key-to-Unicode
                // mapping are left out of the barcode.
                string text = HotKey.KeyCodeToUnicode((uint)virtualKey, true);
                if (!string.IsNullOrEmpty(text))
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        if (!char.IsControl(text[i]))
                        {
                            // Example: with 1024 characters buffered, the 1025th empties the
                            // buffer and sets the overflow flag, so later characters and the
                            // closing Enter are ignored.
                            if (rawBarcodeText.Length >= MaxBarcodeLength)
                            {
                                rawBarcodeText.Length = 0;
                                barcodeOverflow = true;
                                break;
                            }

                            rawBarcodeText.Append(text[i]);
                        }
                    }
                }
            }

            if (scanGunDevice.IsBarcodeScannerInput)
            {
                ActivateScannerInput();
            }

            if (virtualKey == VK_RETURN)
            {
                // Enter submits only once scanner input has been flagged; TrySubmitRawBarcode
                // ignores the second Enter edge because the first one already set
                // scannerInputSubmitted.
                if (scannerInputActive && !barcodeOverflow)
                {
                    TrySubmitRawBarcode();
                }
                else if (keyDown)
                {
                    // An Enter press that is not part of a flagged scan, or that ends an
                    // overflowed scan, discards the buffer.
                    ResetScanState();
                }
            }

            return System.IntPtr.Zero;
        }

        private void TextBox_MessageWndProc(object sender, MessageEventArgs e)
        {
            // While a scan is active or just submitted, the box's own key, character and IME
            // messages are marked handled, so only the text written by TrySubmitRawBarcode
            // appears.
            if (e == null || (!scannerInputActive && !scannerInputSubmitted))
            {
                return;
            }

            Message message = e.Message;
            if (message.Msg == WM_KEYDOWN ||
                message.Msg == WM_KEYUP ||
                message.Msg == WM_CHAR ||
                message.Msg == WM_DEADCHAR ||
                message.Msg == WM_SYSKEYDOWN ||
                message.Msg == WM_SYSKEYUP ||
                message.Msg == WM_SYSCHAR ||
                message.Msg == WM_SYSDEADCHAR ||
                message.Msg == WM_IME_COMPOSITION ||
                message.Msg == WM_IME_CHAR ||
                message.Msg == WM_IME_KEYDOWN ||
                message.Msg == WM_IME_KEYUP)
            {
                e.Handled = true;
            }
        }

        private void TextBox_Leave(object sender, EventArgs e)
        {
            // After a submission the reset is already queued, so losing focus then leaves the
            // state alone.
            if (!scannerInputSubmitted)
            {
                ResetScanState();
            }
        }

        private void ActivateScannerInput()
        {
            // The IME mode is saved only on the first activation of a scan, so the value restored
            // later is the mode from before the scan.
            if (scannerInputActive)
            {
                return;
            }

            scannerInputActive = true;
            originalImeMode = textBox.ImeMode;
            imeModeChanged = true;
            textBox.ImeMode = ImeMode.Disable;
        }

        private void TrySubmitRawBarcode()
        {
            // Needs a non-empty buffer and focus; the submitted flag makes a second call in the
            // same scan do nothing.
            if (scannerInputSubmitted || rawBarcodeText.Length == 0 || !textBox.Focused)
            {
                return;
            }

            scannerInputSubmitted = true;
            string rawBarcode = rawBarcodeText.ToString();
            textBox.Text = rawBarcode;
            // Puts the caret after the barcode.
            textBox.SelectionStart = textBox.Text.Length;

            if (submitAfterInputDrained)
            {
                QueueSubmitAfterCurrentInput();
                return;
            }

            try
            {
                // The callback runs first; the reset is then posted to the UI queue, so keyboard
                // messages already queued for this scan are still swallowed until it runs.
                submitAction();
            }
            finally
            {
                QueueResetAfterCurrentInput();
            }
        }

        private void QueueSubmitAfterCurrentInput()
        {
            int version = ++resetVersion;
            // Without a live window handle, the state is reset and submitAction is not called.
            if (disposed || textBox.IsDisposed || !textBox.IsHandleCreated)
            {
                ResetScanState();
                return;
            }

            DisposeSubmitDelayTimer();
            submitDelayTimer = new System.Windows.Forms.Timer();
            submitDelayTimer.Interval = SubmitAfterInputDrainedDelay;
            // A WinForms timer ticks on the UI thread; it is disposed on its first tick, so each
            // queued submit fires at most once, about 100 ms later.
            submitDelayTimer.Tick += delegate
            {
                DisposeSubmitDelayTimer();
                // A reset or newer queue since scheduling changes the version, for example 7
                // captured against 8 now, and the callback is skipped.
                if (disposed || version != resetVersion)
                {
                    return;
                }

                try
                {
                    submitAction();
                }
                finally
                {
                    ResetScanState();
                }
            };
            submitDelayTimer.Start();
        }

        private void DisposeSubmitDelayTimer()
        {
            if (submitDelayTimer == null)
            {
                return;
            }

            submitDelayTimer.Stop();
            submitDelayTimer.Dispose();
            submitDelayTimer = null;
        }

        private void QueueResetAfterCurrentInput()
        {
            // Captures the version after incrementing; the posted reset runs only if nothing reset
            // or queued since.
            int version = ++resetVersion;
            if (disposed || textBox.IsDisposed || !textBox.IsHandleCreated)
            {
                ResetScanState();
                return;
            }

            try
            {
                textBox.BeginInvoke((Action)delegate
                {
                    if (!disposed && version == resetVersion)
                    {
                        ResetScanState();
                    }
                });
            }
            catch (InvalidOperationException)
            {
                // BeginInvoke can throw this if the handle goes away in the meantime; the reset
                // then happens immediately.
                ResetScanState();
            }
        }

        private void ResetScanState()
        {
            // Bumping the version makes any reset or delayed submit queued before this reset do
            // nothing.
            ++resetVersion;
            rawBarcodeText.Length = 0;
            candidateDeviceHandle = RawInputDeviceHandle.Zero;
            hasCandidateDevice = false;
            scannerInputActive = false;
            scannerInputSubmitted = false;
            barcodeOverflow = false;

            if (imeModeChanged)
            {
                // The saved IME mode is written back only while the box still exists; the flag is
                // cleared either way.
                if (!textBox.IsDisposed)
                {
                    textBox.ImeMode = originalImeMode;
                }

                imeModeChanged = false;
            }
        }
    }
}
