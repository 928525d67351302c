/*
 * Callback signature that receives the message data as ProcessMessageArgs.
 */
namespace PeltaLin.Comm {
    public delegate void ProcessMessageCallback(ProcessMessageArgs args);
}
