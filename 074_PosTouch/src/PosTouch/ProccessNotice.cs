/*
 * Delegate type taking a string value and an isDo flag that defaults to true when omitted.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Timers;
using System.Media;


using System.Windows.Threading;

namespace PosTouch
{
    public delegate void ProccessNotice(string value, bool isDo=true);
}
