/*
 * Error codes numbered 0 to 4; the explicit 3 matches the implicit numbering.
 */
namespace PeltaLin.Domain.Objects
{
	public enum AIErrorCode
	{
		Success,
		ModelNameError,
		ImageSizeZero,
		ImageContentEmpty = 3,
		ImageNameEmpty
	}
}
