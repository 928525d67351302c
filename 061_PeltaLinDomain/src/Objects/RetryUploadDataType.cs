/*
 * Kinds of data queued for an upload retry, numbered 1 to 3; zero names none.
 */
namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 需要重试上传的数据类型
    /// </summary>
    public enum RetryUploadDataType
    {
       CollectAIImage=1,

        CollectProductImage=2,

        RenvarixAuthRequestModel=3
    }
}
