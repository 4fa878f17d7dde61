/*
 * Callback signature for socket errors, taking the sender and error event data.
 */
namespace AsyncSocket
{
    public delegate void AsyncSocketErrorEventHandler(object sender, AsyncSocketErrorEventArgs e);
}
