/*
 * Arguments for a request handler that must produce a reply. A handler calls SetAsyncReturn to
 * defer the reply and later calls DoAsyncFinish, which passes the error, or null, to the
 * subclass's DoFinish.
 */
using System;
using System.IO;


namespace PeltaLin.Comm
{
	public abstract class ProcessCommandArgs : ProcessMessageArgs
	{
		private bool isAsync;

		public bool IsAsync
		{
			get
			{
				return this.isAsync;
			}
		}

		public abstract Stream ResponseStream
		{
			get;
		}

		internal ProcessCommandArgs(SmChannel channel, int command, Stream requestStream) : base(channel, command, requestStream)
		{
		}

		public void SetAsyncReturn()
		{
			this.isAsync = true;
		}

		protected abstract void DoFinish(Exception error);

		public void DoAsyncFinish(Exception error)
		{
			this.DoFinish(error);
		}
	}
}
