/*
 * Delegate that passes a single submitted string value to its handler.
 */
namespace PosTouch
{
	public delegate void SubmitAction(string value);
}
