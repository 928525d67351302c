/*
 * Event handler signature for a closed remote client, given sender and arguments.
 */
namespace PeltaLin.Comm.Remote {
    public delegate void RemoteClientClosedHandler(object sender, RemoteClientClosedArgs args);
}
