/*
 * Callback signature for an established connection, taking the sender and connection event data.
 */
namespace AsyncSocket
{
    public delegate void AsyncSocketConnectEventHandler(object sender, AsyncSocketConnectionEventArgs e);
}
