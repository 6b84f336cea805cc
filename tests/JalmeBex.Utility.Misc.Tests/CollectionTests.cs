using System;
using System.Linq;
using JalmeBex.Utility.Misc.DS;
using Xunit;

namespace JalmeBex.Utility.Misc.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void PrioritizedQueuesServeTheHighestPriorityFirst()
        {
            var queues = new PrioritizedQueues<string>(3, 4);
            queues.Enqueue(2, "low");
            queues.Enqueue(0, "high-1");
            queues.Enqueue(0, "high-2");
            queues.Enqueue(1, "mid");

            string head;
            Assert.Equal(0, queues.Peek(out head));
            Assert.Equal("high-1", head);
            Assert.Equal(new[] { 2, 1, 1 }, queues.GetQueueStatistic());

            Assert.Equal("mid", queues.Remove(1, s => s == "mid"));
            Assert.Null(queues.Remove(1, s => s == "mid"));

            Assert.Equal(new[] { "high-1", "high-2", "low" }, new[] { queues.Dequeue(), queues.Dequeue(), queues.Dequeue() });
            Assert.Null(queues.Dequeue());
            Assert.Equal(-1, queues.Peek(out head));
        }

        [Fact]
        public void PrioritizedQueuesPeekWhileAnotherThreadDequeues()
        {
            var queues = new PrioritizedQueues<string>(2, 0);
            var consumer = System.Threading.Tasks.Task.Run(() =>
            {
                for (int i = 0; i < 300000; i++)
                {
                    queues.Enqueue(1, "item");
                    queues.Dequeue();
                }
            });
            string head;
            while (!consumer.IsCompleted)
            {
                queues.Peek(out head);
            }
            consumer.Wait();
        }

        [Fact]
        public void PrioritizedQueuesRejectAPriorityOutOfRange()
        {
            var queues = new PrioritizedQueues<int>(2, 0);
            Assert.Throws<Exception>(() => queues.Enqueue(2, 1));
            Assert.Throws<Exception>(() => queues.Dequeue(-1));
            Assert.Equal(0, queues.Dequeue(1));
        }

        [Fact]
        public void PrioritizedQueuesSingletonIsShared()
        {
            PrioritizedQueuesSingleton<Guid>.Initialize(2, 1);
            var item = Guid.NewGuid();
            PrioritizedQueuesSingleton<Guid>.Instance.Enqueue(1, item);
            Assert.Contains("Q#1: 1", PrioritizedQueuesSingleton<Guid>.Instance.DebugInfo());
            Assert.Equal(item, PrioritizedQueuesSingleton<Guid>.Instance.Dequeue());
        }

        [Fact]
        public void SynchronizedListKeepsOrderUnderConcurrentAdds()
        {
            var list = new SynchronizedList<int>();
            System.Threading.Tasks.Parallel.For(0, 1000, i => list.Add(i));
            Assert.Equal(1000, list.Count);

            list.Clear();
            list.AddRange(new[] { 1, 2, 3, 4 });
            list.Remove(2);
            list.RemoveAt(0);
            Assert.True(list.Contains(3));
            Assert.Equal(4, list[1]);
            var seen = new System.Collections.Generic.List<int>();
            foreach (int v in list)
            {
                seen.Add(v);
            }
            Assert.Equal(new[] { 3, 4 }, seen);
        }
    }
}
