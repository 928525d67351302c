/*
 * Delegate for weight readings: stable and key ints, the weight, and unit and flag strings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PosTouch
{
    public delegate void TOnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag);
}
