/*
 * Serializable keyboard kinds; CLOSE is 99 and NORMAL 100, so NUMBER becomes 101 and IPADDRESS
 * 102.
 */
using System;

namespace PosTouch
{
	[Serializable]
	internal enum KeyboardType
	{
		CLOSE = 99,
		NORMAL = 100,
		NUMBER,
		IPADDRESS
	}
}
