namespace JalmeBex.Utility.Misc.TcpFramework
{
    using System;
    using System.Collections.Generic;
    using System.Net.Sockets;

    /// <summary>
    /// Represents a pool of SocketAsyncEventArg
    /// </summary>
    internal sealed class SocketAsyncEventArgsPool
    {
        private Stack<SocketAsyncEventArgs> pool;

        internal Int32 Count { get { return this.pool.Count; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="SocketAsyncEventArgsPool"/> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        internal SocketAsyncEventArgsPool(Int32 capacity)
        {
            this.pool = new Stack<SocketAsyncEventArgs>(capacity);
        }

        /// <summary>
        /// Pops an SocketAsyncEventArg object in the pool.
        /// </summary>
        /// <returns>An SocketAsyncEventArg object.</returns>
        internal SocketAsyncEventArgs Pop()
        {
            lock (this.pool)
            {
                return this.pool.Pop();
            }
        }

        /// <summary>
        /// Pushes an SocketAsyncEventArg object to the pool.
        /// </summary>
        /// <param name="item">An SocketAsyncEventArg object.</param>
        internal void Push(SocketAsyncEventArgs item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("Items added to a SocketAsyncEventArgsPool cannot be null");
            }

            item.AcceptSocket = null;
            lock (this.pool)
            {
                this.pool.Push(item);
            }
        }
    }
}
