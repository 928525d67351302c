/*
 * Contract whose GetVoice takes a message string and returns nothing.
 */
using System.Windows;

namespace PeltaLin.UIKit.Controls
{
    public interface ISpeekVoice
    {
        void GetVoice(string msg);
    }
}
