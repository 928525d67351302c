/*
 * Delegate passing int stable and keyvalue, a double weight, and the sunit and sflag strings.
 */
namespace PosTouch
{
	public delegate void TOnShowWeight(int stable, int keyvalue, double weight, string sunit, string sflag);
}
