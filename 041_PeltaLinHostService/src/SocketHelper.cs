using System;
using System.Net.Sockets;

namespace PeltaLin.HostService
{
    /// <summary>
    /// Socket帮助类.
    /// </summary>
	class SocketHelper
	{
	    /// <summary>
	    /// Three-argument delegate with a result, so a BeginConnect-style call can be passed in
	    /// without depending on a framework Func of that shape.
	    /// </summary>
	    public delegate TResult AppFunc<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);

		/// <summary>
        /// Test a socket connects to the specified host and port, or times out.
		/// </summary>
        /// <param name="socket">The socket.</param>
		/// <param name="host">The host.</param>
		/// <param name="port">The port.</param>
        /// <param name="millisecondsTimeout">time out (millisecond)</param>
		public static void Connect(Socket socket, string host, int port, int millisecondsTimeout)
		{
			AsyncConnect(socket, (s, a, o) => s.BeginConnect(host, port, a, o), millisecondsTimeout);
		}

		private static void AsyncConnect(Socket socket, 
            AppFunc<Socket, AsyncCallback, object, IAsyncResult> connect, int millisecondsTimeout)
		{
			var asyncResult = connect(socket, null, null);

			// A zero timeout only polls, and Timeout.Infinite (-1) waits indefinitely; EndConnect
			// is never called, so on success connect errors are not raised here.
			bool completed = asyncResult.AsyncWaitHandle.WaitOne(millisecondsTimeout, false);
			if (!completed)
			{
				try
				{
					// Errors during teardown are swallowed, because an unconnected or already
					// closed socket may throw here; the socket is closed in any case.
					socket.Shutdown(SocketShutdown.Both);
					socket.Disconnect(false);
				}
				catch (SocketException)
				{ }
				catch (ObjectDisposedException)
				{ }
				finally
				{
					socket.Close();
				}
			}
		}
	}
}
