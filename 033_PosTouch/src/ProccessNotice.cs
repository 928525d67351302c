/*
 * Delegate taking a string value and an isDo flag that defaults to true when omitted.
 */
namespace PosTouch
{
	public delegate void ProccessNotice(string value, bool isDo = true);
}
