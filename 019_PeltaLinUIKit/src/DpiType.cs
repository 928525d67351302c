/*
 * Lists three internal DPI kinds, numbered zero to two.
 */
using System.Windows;

namespace PeltaLin.UIKit
{
    internal enum DpiType
    {
        Effective = 0,
        Angular = 1,
        Raw = 2
    }
}
