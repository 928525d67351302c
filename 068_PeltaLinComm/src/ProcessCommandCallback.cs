/*
 * Callback signature that receives the command data as ProcessCommandArgs.
 */
namespace PeltaLin.Comm {
    public delegate void ProcessCommandCallback(ProcessCommandArgs args);
}
