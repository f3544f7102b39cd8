/*
 * A binary min-heap stored in a List: the element the comparer ranks lowest sits at index 0, and
 * the node at index i has children at 2i+1 and 2i+2. Enqueue adds the new element at the end and
 * swaps it upward past larger parents. Dequeue moves the last element to the root and swaps it
 * downward through MinHeapify. Both use Common.Swap.
 */
namespace DraviLix
{
    using System;
    using System.Collections.Generic;

    public class PriorityQueue<T>
    {
        private const int DefaultCapacity = 512;

        private readonly List<T> HeapList;

        private readonly IComparer<T> Comparer;

        public PriorityQueue() : this(DefaultCapacity) { }

        public PriorityQueue(IComparer<T> comparer) : this(DefaultCapacity, comparer) { }

        public PriorityQueue(int _capacity, IComparer<T> _comparer = null)
        {
            HeapList = new List<T>(_capacity);
            // Without a comparer, Comparer<T>.Default sets the order; the capacity only pre-sizes
            // the list.
            Comparer = _comparer ?? Comparer<T>.Default;
        }

        /// <summary>
        /// 元素数量
        /// </summary>
        public int Count
        {
            get { return HeapList.Count; }
        }

        /// <summary>
        /// 获取顶部元素,不会移除
        /// </summary>
        public T Top
        {
            get
            {
                // An empty queue throws InvalidOperationException, and Dequeue throws the same
                // because it reads Top.
                if (HeapList.Count == 0)
                {
                    throw new InvalidOperationException();
                }
                return HeapList[0];
            }
        }

        /// <summary>
        /// 入队
        /// </summary>
        /// <param name="value"></param>
        public void Enqueue(T value)
        {
            int idx = HeapList.Count;
            HeapList.Add(value);
            for (; idx > 0;)
            {
                // Moving up stops once the new value is not smaller than its parent, so equal
                // values stay below earlier ones. E.g. index 5 has parent (5-1)>>1 = 2.
                var parentIdx = (idx - 1) >> 1;
                if (Comparer.Compare(value, HeapList[parentIdx]) >= 0)
                {
                    break;
                }
                Common.Swap(HeapList, idx, parentIdx);
                idx = parentIdx;
            }
        }

        /// <summary>
        /// 出队
        /// </summary>
        /// <returns></returns>
        public T Dequeue()
        {
            var ret = Top;
            var lastIdx = HeapList.Count - 1;
            // Moving the last element to the root and removing the tail keeps the tree complete.
            // With one element the list simply empties, and no swapping is needed.
            HeapList[0] = HeapList[lastIdx];
            HeapList.RemoveAt(lastIdx);
            if (HeapList.Count > 0)
            {
                MinHeapify(0);
            }
            return ret;
        }

        /// <summary>
        /// 清除所有元素
        /// </summary>
        public void Clear()
        {
            HeapList.Clear();
        }

        private void MinHeapify(int idx)
        {
            // Picks the smallest of the node and its two children. If a child is smaller, the two
            // swap and the method recurses into that child until the heap order holds.
            var lIdx = (idx << 1) + 1;
            var rIdx = lIdx + 1;
            var targetIdx = idx;

            if (lIdx < HeapList.Count && Comparer.Compare(HeapList[lIdx], HeapList[idx]) < 0)
            {
                targetIdx = lIdx;
            }
            if (rIdx < HeapList.Count && Comparer.Compare(HeapList[rIdx], HeapList[targetIdx]) < 0)
            {
                targetIdx = rIdx;
            }
            if (targetIdx != idx)
            {
                Common.Swap(HeapList, targetIdx, idx);
                MinHeapify(targetIdx);
            }
        }

    }
}
