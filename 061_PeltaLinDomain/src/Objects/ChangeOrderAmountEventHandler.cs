/*
 * Signature of event handlers for order amount changes, taking the sender and the change
 * arguments.
 */
namespace PeltaLin.Domain.Objects {
    public delegate void ChangeOrderAmountEventHandler(object sender,
	 ChangeOrderAmountEventArgs e);
}
