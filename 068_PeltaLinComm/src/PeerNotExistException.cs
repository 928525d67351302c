/*
 * An exception whose Message is always one fixed text.
 */
using System;


namespace PeltaLin.Comm
{
	public class PeerNotExistException : System.Exception
	{
		public override string Message
		{
			get
			{
				return "对方连线已关闭。";
			}
		}
	}
}
