/*
 * Kinds of value that may sit in the clipboard, numbered 0 to 4.
 */
namespace PosTouch
{
	internal enum ValueTypeInClipboard
	{
		MobileOrTel,
		Name,
		Barcode,
		ProductName,
		IpAddress
	}
}
