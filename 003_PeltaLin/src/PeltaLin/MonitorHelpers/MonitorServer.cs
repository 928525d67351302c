/*
 * Declares a delegate that takes a command and its body and returns a string result.
 */
using System.IO.Compression;
using System.Net.Sockets;
using System.Windows.Forms;

using PeltaLin.Comm.Serialize;

namespace PeltaLin.MonitorHelpers
{
	public delegate string MonitorCommandHandler(string command, string body);
}
