/*
 * Event data for SmChannel.Closed: the channel, and true when Close was called locally or false
 * when the peer asked to close.
 */
using System;


namespace PeltaLin.Comm
{
	public class SmChannelClosedArgs : System.EventArgs
	{
		private SmChannel channel;

		private bool isManual;

		public SmChannel Channel
		{
			get
			{
				return this.channel;
			}
		}

		public bool IsManual
		{
			get
			{
				return this.isManual;
			}
		}

		internal SmChannelClosedArgs(SmChannel channel, bool isManual)
		{
			this.channel = channel;
			this.isManual = isManual;
		}
	}
}
