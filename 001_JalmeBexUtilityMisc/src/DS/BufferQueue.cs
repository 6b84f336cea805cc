using System.Collections.Generic;
using System.Threading;

namespace JalmeBex.Utility.Misc.DS
{
    /// <summary>
    /// Bounded queue: Dequeue blocks while it is empty; Enqueue on a full queue drops the oldest item.
    /// </summary>
    public class BufferQueue<T>
    {
        private Queue<T> queue;
        private int capacity;

        public BufferQueue(int capacity)
        {
            this.capacity = capacity;
            this.queue = new Queue<T>(capacity);
        }

        public void Enqueue(T item)
        {
            lock (this.queue)
            {
                if (this.queue.Count >= this.capacity)
                {
                    this.queue.Dequeue();
                }
                this.queue.Enqueue(item);
                Monitor.Pulse(this.queue);
            }
        }

        public T Dequeue()
        {
            lock (this.queue)
            {
                while (this.queue.Count == 0)
                {
                    Monitor.Wait(this.queue);
                }
                return this.queue.Dequeue();
            }
        }
    }
}
