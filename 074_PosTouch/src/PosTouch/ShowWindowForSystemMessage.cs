/*
 * Delegate type for a handler that receives a list of PopupMessage bulletins plus a width and
 * height. It returns nothing, so a handler cannot report whether it showed them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

using System.Timers;
using System.Media;


using System.Windows.Threading;

using PeltaLin;
using PeltaLin.Entity;
using PeltaLin.Persistence;
using PeltaLin.ApplicationServices;
using PeltaLin.Domain;

using PeltaLin.Debug;
using PeltaLin.Properties;

namespace PosTouch
{
    public delegate void ShowWindowForSystemMessage(List<PopupMessage> bulletins,int width,int height);
}
