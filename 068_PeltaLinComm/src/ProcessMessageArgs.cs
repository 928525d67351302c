/*
 * Carries one incoming frame to a handler: the channel, the command or message tag, and the
 * payload stream.
 */
using System.IO;


namespace PeltaLin.Comm
{
	public class ProcessMessageArgs
	{
		private SmChannel channel;

		private int command;

		private Stream requestStream;

		public SmChannel Channel
		{
			get
			{
				return this.channel;
			}
		}

		/// <summary>
		/// Null when the channel is not an SmClient.
		/// </summary>
		public SmClient Client
		{
			get
			{
				return this.channel as SmClient;
			}
		}

		public int Command
		{
			get
			{
				return this.command;
			}
		}

		public Stream RequestStream
		{
			get
			{
				return this.requestStream;
			}
		}

		internal ProcessMessageArgs(SmChannel channel, int command, Stream requestStream)
		{
			this.channel = channel;
			this.command = command;
			this.requestStream = requestStream;
		}
	}
}
