/*
 * Scale commands, from connecting, through reading and setting weight, to disposal.
 */
namespace PeltaLin.Domain.Events
{
    public enum ScaleManageType
    {
        Connect,
        ConnectThreadPool,
        GetCurrentResult,
        SetNetWeight,
        RestWeight,
        Dispose
    }
}
