/*
 * Callback signature for completed sends, taking the sender and send event data.
 */
namespace AsyncSocket
{
    public delegate void AsyncSocketSendEventHandler(object sender, AsyncSocketSendEventArgs e);
}
