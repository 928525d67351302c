/*
 * Printer connection kinds NET, USB, Serial and Parallel, numbered 0 to 3.
 */
namespace PosTouch
{
	internal enum PrinterDeviceType
	{
		NET,
		USB,
		Serial,
		Parallel
	}
}
