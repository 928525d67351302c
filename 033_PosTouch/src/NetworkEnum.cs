/*
 * Network kinds NONE, LAN and WAN, numbered 0, 1 and 2.
 */
namespace PosTouch
{
	public enum NetworkEnum
	{
		NONE,
		LAN,
		WAN
	}
}
