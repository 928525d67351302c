using System;
using System.Runtime.InteropServices;

namespace PeltaLin.LabelPriceTagModule.Views
{
    /// <summary>
    /// Types into the focused control as if from the keyboard (the on-screen number pad of the
    /// plan print page). The UIKit's keyboard simulator it was written against is held in no part;
    /// only the calls the page makes, through the system's SendInput.
    /// </summary>
    internal interface IKeyboardSimulator
    {
        IKeyboardSimulator TextEntry(string text);
        IKeyboardSimulator KeyPress(VirtualKeyCode keyCode);
    }

    /// <summary>The virtual keys the page presses.</summary>
    internal enum VirtualKeyCode : ushort
    {
        BACK = 0x08,
    }

    internal class KeyboardSimulator : IKeyboardSimulator
    {
        private const uint INPUT_KEYBOARD = 1;
        private const uint KEYEVENTF_KEYUP = 0x0002;
        private const uint KEYEVENTF_UNICODE = 0x0004;

        public IKeyboardSimulator TextEntry(string text)
        {
            foreach (char c in text ?? string.Empty)
            {
                Send(new[] { Key(0, c, KEYEVENTF_UNICODE), Key(0, c, KEYEVENTF_UNICODE | KEYEVENTF_KEYUP) });
            }
            return this;
        }

        public IKeyboardSimulator KeyPress(VirtualKeyCode keyCode)
        {
            Send(new[] { Key((ushort)keyCode, 0, 0), Key((ushort)keyCode, 0, KEYEVENTF_KEYUP) });
            return this;
        }

        private static INPUT Key(ushort virtualKey, ushort scan, uint flags)
        {
            return new INPUT
            {
                type = INPUT_KEYBOARD,
                ki = new KEYBDINPUT { wVk = virtualKey, wScan = scan, dwFlags = flags, dwExtraInfo = IntPtr.Zero }
            };
        }

        private static void Send(INPUT[] inputs)
        {
            SendInput((uint)inputs.Length, inputs, Marshal.SizeOf(typeof(INPUT)));
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct KEYBDINPUT
        {
            public ushort wVk;
            public ushort wScan;
            public uint dwFlags;
            public uint time;
            public IntPtr dwExtraInfo;
        }

        [StructLayout(LayoutKind.Explicit)]
        private struct INPUT
        {
            [FieldOffset(0)] public uint type;
            [FieldOffset(8)] public KEYBDINPUT ki;
            // The union is as wide as its mouse member.
            [FieldOffset(8)] private ulong pad0;
            [FieldOffset(16)] private ulong pad1;
            [FieldOffset(24)] private ulong pad2;
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint SendInput(uint count, INPUT[] inputs, int size);
    }
}
