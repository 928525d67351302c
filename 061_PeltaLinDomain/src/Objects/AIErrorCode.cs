/*
 * Zero means success, and nonzero codes name a faulty model name or image.
 */
namespace PeltaLin.Domain.Objects

{
    //AI接口错误码
    public enum AIErrorCode
    {
        Success = 0,
        ModelNameError = 1,
        ImageSizeZero = 2,
        ImageContentEmpty = 3,
        ImageNameEmpty = 4
    }
}
