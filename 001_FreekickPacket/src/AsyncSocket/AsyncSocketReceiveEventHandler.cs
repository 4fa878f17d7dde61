/*
 * Callback signature for received data, taking the sender and receive event data.
 */
namespace AsyncSocket
{
    public delegate void AsyncSocketReceiveEventHandler(object sender, AsyncSocketReceiveEventArgs e);
}
