/*
 * Delegate with the standard sender and EventArgs pair, the same shape as EventHandler.
 */
using System;

namespace PosTouch
{
	public delegate void SubmitClick(object sender, EventArgs e);
}
