/*
 * Callback signature for a closed connection; it takes the same argument type as the connect
 * handler.
 */
namespace AsyncSocket
{
    public delegate void AsyncSocketCloseEventHandler(object sender, AsyncSocketConnectionEventArgs e);
}
