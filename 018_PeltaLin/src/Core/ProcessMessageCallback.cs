/*
 * Callback that receives a ProcessMessageArgs to handle.
 */
using PeltaLin.Core.Json;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core
{
    public delegate void ProcessMessageCallback(ProcessMessageArgs args);
}
