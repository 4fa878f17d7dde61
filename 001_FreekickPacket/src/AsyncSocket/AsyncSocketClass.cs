/*
 * Holds a socket number and the five socket events, and gives subclasses one protected raiser per
 * event. A subclass calls Connected, Closed, Sent, Received or ErrorOccured when the matching
 * socket action completes, and each raiser passes this instance as the sender. The raisers are
 * virtual, so a subclass can override one to act before notifying subscribers, or instead of
 * notifying them.
 */
namespace AsyncSocket
{
    /// <summary>
    /// Socket number and the events of a socket; subclasses raise them through the protected
    /// methods. OnConnet keeps the spelling its subscribers use.
    /// </summary>
    public class AsyncSocketClass
    {
        protected int id;

        public event AsyncSocketConnectEventHandler OnConnet;
        public event AsyncSocketCloseEventHandler OnClose;
        public event AsyncSocketSendEventHandler OnSend;
        public event AsyncSocketReceiveEventHandler OnReceive;
        public event AsyncSocketErrorEventHandler OnError;

        /// <summary>
        /// The event is copied into a local before the null test, so if the last handler
        /// unsubscribes between the test and the call, the local still holds the old delegate list
        /// and the call can't hit null; the other four raisers repeat this step.
        /// </summary>
        protected virtual void Connected(AsyncSocketConnectionEventArgs e)
        {
            AsyncSocketConnectEventHandler handler = OnConnet;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void Closed(AsyncSocketConnectionEventArgs e)
        {
            AsyncSocketCloseEventHandler handler = OnClose;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void Sent(AsyncSocketSendEventArgs e)
        {
            AsyncSocketSendEventHandler handler = OnSend;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void Received(AsyncSocketReceiveEventArgs e)
        {
            AsyncSocketReceiveEventHandler handler = OnReceive;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void ErrorOccured(AsyncSocketErrorEventArgs e)
        {
            AsyncSocketErrorEventHandler handler = OnError;
            if (handler != null)
                handler(this, e);
        }
    }
}
