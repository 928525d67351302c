using System;
using System.Windows.Forms;

namespace PosTouch
{
	[Serializable]
	internal enum Status
	{
		processed = -1,
		error = 0,
		fail = 1,
		success = 2
	}
}
