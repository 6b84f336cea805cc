/*
 * Keeps items in a fixed number of FIFO lists indexed by priority, with 0 served first, plus a
 * lazily created process-wide facade over one such set. PrioritizedQueues stores one List per
 * priority inside an ArrayList and locks the individual list for each add or removal, so work on
 * different priorities doesn't block. PrioritizedQueuesSingleton reads its static sizing once,
 * when the instance is first built, and then forwards Enqueue and Dequeue to its
 * PrioritizedQueues. Empty reads return default(ITEM) rather than throwing.
 */
namespace JalmeBex.Utility.Misc.DS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Globalization;

    /// <summary>
    /// Static fields exist once per closed generic type, so each ITEM type argument has its own
    /// instance, lock object and sizing values.
    /// </summary>
    public class PrioritizedQueuesSingleton<ITEM>
    {
        #region Singleton members
        private static object lockHelper = new Object();

        static Int32 PriorityCount = 10;
        static Int32 QueueLength = 8;

        static volatile PrioritizedQueuesSingleton<ITEM> queuesSingleton;

        /// <summary>
        /// Only takes effect if called before the first Instance access, because the constructor
        /// reads these values once; later calls leave the existing instance unchanged.
        /// </summary>
        public static void Initialize(int count, int queueLength)
        {
            PriorityCount = count;
            QueueLength = queueLength;
        }

        private PrioritizedQueuesSingleton()
        {
            queues = new PrioritizedQueues<ITEM>(PriorityCount, QueueLength);
        }

        /// <summary>
        /// Double-checked locking: the volatile field lets the unlocked first test see a fully
        /// built instance, and the second test inside the lock stops two threads that both saw null
        /// from each creating one.
        /// </summary>
        public static PrioritizedQueuesSingleton<ITEM> Instance
        {
            get
            {
                if (queuesSingleton == null)
                {
                    lock (lockHelper)
                    {
                        if (queuesSingleton == null)
                        {
                            queuesSingleton = new PrioritizedQueuesSingleton<ITEM>();
                        }
                    }
                }

                return queuesSingleton;
            }
        }
        #endregion

        #region private members
        private PrioritizedQueues<ITEM> queues;
        #endregion

        #region Facade methods
        public void Enqueue(Int32 priority, ITEM item)
        {
            queues.Enqueue(priority, item);
        }

        public ITEM Dequeue()
        {
            return queues.Dequeue();
        }

        /// <summary>
        /// Produces one segment per priority; for example, two queues holding 3 and 0 items give
        /// "Q#0: 3 | Q#1: 0 | ".
        /// </summary>
        public String DebugInfo()
        {
            StringBuilder info = new StringBuilder();

            for (Int32 i = 0; i < queues.QueueCount; i++)
            {
                info.AppendFormat(CultureInfo.InvariantCulture, "Q#{0}: {1} | ", i, queues.GetCount(i));
            }

            return info.ToString();
        }

        #endregion
    }

    /// <summary>
    /// Priority queue implementation using list
    /// </summary>
    public class PrioritizedQueues<ITEM>
    {
        #region private members
        private ArrayList queues;

        private Int32 queueCount;
        private Int32 queueLength;

        public Int32 QueueCount
        {
            get { return queueCount; }
        }

        public Int32 QueueLength
        {
            get { return queueLength; }
        }

        #endregion

        #region constructor
        /// <summary>
        /// given queueLength == 0, 队列默认长度
        /// </summary>
        public PrioritizedQueues(Int32 count, Int32 queueLength)
        {
            // count sets the number of priorities, so valid priorities run from 0 to count-1.
            // queueLength is only the starting capacity of each List, which still grows without
            // bound, so 0 is accepted.
            queueCount = count;
            this.queueLength = queueLength;
            Initialize();
        }

        private void Initialize()
        {
            queues = new ArrayList(QueueCount);

            for (Int32 i = 0; i < QueueCount; i++)
            {
                queues.Add(new List<ITEM>(QueueLength));
            }
        }

        #endregion

        #region private utility methods
        /// <summary>
        /// Rejects priorities outside 0..QueueCount-1 with a plain Exception; with 10 queues, for
        /// example, 9 passes and 10 fails.
        /// </summary>
        private void CheckPriority(Int32 priority)
        {
            if (priority < 0 || priority >= QueueCount)
            {
                throw new Exception("Priority out of range");
            }
        }
        #endregion

        #region public facade methods
        /// <summary>
        /// 将元素添加到末尾
        /// </summary>
        /// <param name="priority">优先级</param>
        /// <param name="item">元素</param>
        public void Enqueue(Int32 priority, ITEM item)
        {
            CheckPriority(priority);
            List<ITEM> queue = (List<ITEM>)queues[priority];

            // Locking the per-priority list itself lets producers on different priorities run in
            // parallel.
            lock (queue)
            {
                queue.Add(item);
            }
        }

        /// <summary>
        /// 从队列第0项中得到一项
        /// </summary>
        /// <param name="priority">优先级</param>
        /// <returns>队列第0项 </returns>
        public ITEM Dequeue(Int32 priority)
        {
            CheckPriority(priority);

            List<ITEM> queue = (List<ITEM>)queues[priority];
            lock (queue)
            {
                // An empty queue falls through to default(ITEM), which for reference types is null
                // and can't be told apart from a stored null.
                if (queue.Count > 0)
                {
                    ITEM item = queue[0];
                    queue.RemoveAt(0);

                    return item;
                }
            }

            return default(ITEM);
        }

        /// <summary>
        /// 按优先级从队列中得到一项
        /// </summary>
        /// <returns>队列第0项 </returns>
        public ITEM Dequeue()
        {
            // Scans from priority 0 upward, so the lowest-numbered queue that holds an item wins.
            for (Int32 priority = 0; priority < QueueCount; priority++)
            {
                List<ITEM> queue = (List<ITEM>)queues[priority];
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        continue;
                    }

                    // Monitor locks are re-entrant, so Dequeue(priority) can take this same list's
                    // lock again while it is held here, keeping the count check and the removal
                    // atomic.
                    return Dequeue(priority);
                }
            }

            return default(ITEM);
        }

        /// <summary>
        /// 按优先级读出队列第0项，但不出队列
        /// </summary>
        /// <param name="result">队列第0项 </param>
        /// <returns>队列第0项的队列号</returns>
        public Int32 Peek(out ITEM result)
        {
            // Reads the head of the first non-empty queue without removing it, and returns -1 with
            // default(ITEM) when every queue is empty.
            for (Int32 priority = 0; priority < QueueCount; priority++)
            {
                List<ITEM> queue = (List<ITEM>)queues[priority];
                lock (queue)
                {
                    if (queue.Count > 0)
                    {
                        result = queue[0];
                        return priority;
                    }
                }
            }

            result = default(ITEM);
            return -1;
        }

        /// <summary>
        /// 得到队列元素数
        /// </summary>
        /// <param name="priority">优先级</param>
        public Int32 GetCount(Int32 priority)
        {
            CheckPriority(priority);
            return ((List<ITEM>)queues[priority]).Count;
        }

        public delegate Boolean ItemSelector(ITEM item);


        /// <summary>
        /// 移除指定选择器发现的element
        /// </summary>
        /// <param name="priority"></param>
        /// <param name="itemSelector"></param>
        /// <returns></returns>
        public ITEM Remove(Int32 priority, ItemSelector itemSelector)
        {
            // No CheckPriority runs here, so an out-of-range priority surfaces as the ArrayList
            // indexer's ArgumentOutOfRangeException.
            List<ITEM> queue = (List<ITEM>)queues[priority];

            lock (queue)
            {
                // Removes only the first item the selector accepts, searching from the head; the
                // selector runs while the list's lock is held.
                for (Int32 k = 0; k < queue.Count; k++)
                {
                    if (itemSelector(queue[k]))
                    {
                        ITEM mappedItem = queue[k];
                        queue.RemoveAt(k);

                        return mappedItem;
                    }
                }
            }

            return default(ITEM);
        }

        /// <summary>
        /// 关键的是要作队列的有效迭代
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Int32> GetQueueStatistic()
        {
            // Copies the counts into a new array, so the returned sequence doesn't change as the
            // queues change.
            Int32[] infos = new Int32[queueCount];
            for (Int32 priority = 0; priority < queueCount; priority++)
            {
                List<ITEM> queue = (List<ITEM>)queues[priority];
                infos[priority] = queue.Count;
            }

            return infos;
        }
        #endregion
    }
}
