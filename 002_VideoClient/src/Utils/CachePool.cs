/*
 * A fixed-size key/value cache that evicts by insertion order. keyList records keys oldest first,
 * objectMap holds the values, and objectCnt counts entries until it reaches capacity.
 */
using System.Collections.Generic;

namespace VideoClient.Utils
{
    public class CachePool<Key, Value>
    {
        LinkedList<Key> keyList;
        Dictionary<Key, Value> objectMap;
        int capacity = 0;
        int objectCnt = 0;
        public CachePool(int capacity)
        {
            this.capacity = capacity;
            keyList = new LinkedList<Key>();
            objectMap = new Dictionary<Key, Value>(this.capacity);
        }
      
        public void Add(Key key,Value value)
        {
            // Replacing the value of an existing key does not move that key in keyList, so it
            // keeps its original eviction position.
            if (objectMap.ContainsKey(key))
            {
                objectMap[key] = value;
            }
            else
            {
                // At capacity, the oldest inserted key is removed from both collections before the
                // new key is added, so objectCnt stays at capacity. For example, with capacity 2,
                // adding A, B and C leaves B and C.
                if (objectCnt == capacity)
                {
                    Key remove = keyList.First.Value;
                    objectMap.Remove(remove);
                    keyList.RemoveFirst();
                }
                else
                {
                    objectCnt++;
                }
                objectMap[key] = value;
                keyList.AddLast(key);
            }
        }

        public bool TryGetValue(Key key, out Value result) {
            return objectMap.TryGetValue(key, out result);
        }

        public void Clear() {
            keyList.Clear();
            objectMap.Clear();
            objectCnt = 0;
        }
    }
}
