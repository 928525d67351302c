/*
 * Event handler signature for a closed channel, given sender and SmChannelClosedArgs.
 */
namespace PeltaLin.Comm {
    public delegate void SmChannelClosedHandler(object sender, SmChannelClosedArgs args);
}
