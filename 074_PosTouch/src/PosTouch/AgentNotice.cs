/*
 * Delegate type for notices that carry a notice type, message text and a sound file name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Timers;
using System.Media;


using System.Windows.Threading;

namespace PosTouch
{
    public delegate void AgentNotice(string noticeType, string message,string musicFile);
}
