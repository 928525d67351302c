/*
 * Callback that receives a ProcessCommandArgs to handle.
 */
using PeltaLin.Core.Json;
using PeltaLin.Core.SmHelpers;

namespace PeltaLin.Core
{
    public delegate void ProcessCommandCallback(ProcessCommandArgs args);
}
