using System;
using System.Resources;
using System.Windows.Forms;

namespace PosTouch
{
	public enum SelectTableAction
	{
		Single,
		Pull,
		Merge
	}
}
