/*
 * Chooses what a print log query returns: the log list (0) or the task and failure counts (1).
 */
namespace PeltaLin.HostExtension.Objects
{
    public enum QueryPrintLogRequestType
    {
        QueryList = 0,

        QueryTaskAndFailCount = 1
    }
}
