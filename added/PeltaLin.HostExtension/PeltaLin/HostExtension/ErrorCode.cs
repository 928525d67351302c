namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Result code of a host notification (ActionResponse.Code): 0 is success.
    /// </summary>
    public enum ErrorCode
    {
        Success = 0
    }
}
