/*
 * Serializable keyboard kinds with explicit values 99 to 102, so reordering the members leaves the
 * stored numbers unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch
{
    /// <summary>
    /// 用于辨别键盘类型：自用键盘，数字键盘
    /// </summary>
    [Serializable]
    internal enum KeyboardType
    {
        CLOSE=99,
        NORMAL=100,
        NUMBER=101,
        IPADDRESS=102
    }
}
