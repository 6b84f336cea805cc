/*
 * Wraps a List<T> so that adds, removals, clearing, Count and the indexer each run under one
 * private lock object. SyncRoot exposes that same object, so callers can lock it around several
 * calls or an enumeration to make them one step. ListBase gives code in the same assembly the raw
 * list.
 */
using System;
using System.Collections.Generic;



namespace JalmeBex.Utility.Misc.DS
{
    public class SynchronizedList<T>
    {
        private List<T> listBase;
        private object syncRoot = new Object();
        public SynchronizedList()
        {
            this.listBase = new List<T>();
        }

        public Object SyncRoot
        {
            get { return this.syncRoot; }
        }

        internal List<T> ListBase { get { return listBase; } }

        public void Add(T v)
        {
            lock (this.syncRoot)
            {
                this.listBase.Add(v);
            }
        }

        /// <summary>
        /// Holds the lock while the whole source sequence is enumerated and copied.
        /// </summary>
        public void AddRange(IEnumerable<T> values)
        {
            lock (this.syncRoot)
            {
                this.listBase.AddRange(values);
            }
        }

        public void Remove(T v)
        {
            lock (this.syncRoot)
            {
                this.listBase.Remove(v);
            }
        }

        public void RemoveAt(Int32 index)
        {
            lock (this.syncRoot)
            {
                this.listBase.RemoveAt(index);
            }
        }

        public void Clear()
        {
            lock (this.syncRoot)
            {
                this.listBase.Clear();
            }
        }
        public Int32 Count
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.listBase.Count;
                }
            }
        }

        public Boolean Contains(T v)
        {
            return this.listBase.Contains(v);
        }

        /// <summary>
        /// Read-only indexer; an index outside 0..Count-1 throws ArgumentOutOfRangeException from
        /// the inner list.
        /// </summary>
        public T this[Int32 index]
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.listBase[index];
                }
            }
        }

        /// <summary>
        /// Returns the List's struct enumerator so foreach works on this type; changing the list
        /// during enumeration makes that enumerator throw InvalidOperationException.
        /// </summary>
        public List<T>.Enumerator GetEnumerator()
        {
            return this.listBase.GetEnumerator();
        }
    }
}
