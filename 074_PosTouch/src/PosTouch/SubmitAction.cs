/*
 * Declares two delegates: SubmitAction takes one string, and SubmitClick matches the standard
 * sender-and-EventArgs event-handler shape.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Timers;
using System.Media;


using System.Windows.Threading;

namespace PosTouch
{
    public delegate void SubmitAction(string value);

    public delegate void SubmitClick(Object sender, EventArgs e);
}
