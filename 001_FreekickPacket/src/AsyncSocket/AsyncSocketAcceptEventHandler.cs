/*
 * Callback signature for an accepted connection, taking the sender and accept event data.
 */
namespace AsyncSocket
{
    public delegate void AsyncSocketAcceptEventHandler(object sender, AsyncSocketAcceptEventArgs e);
}
