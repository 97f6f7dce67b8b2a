using System;

namespace BoardKings.Utils.Collections
{
    /// <summary>
    /// This small class simulate an queue (FIFO) storage without actually moving data
    /// or creating an unbounded list.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RoundRobinStorageArray<T>
    {
        private readonly T[] _storage;
        private int _nextStorageIndex;
        private int _itemCount; //indicates how many items were actually added.

        /// <summary>
        /// The size must be at least 1, or the modulo in Store divides by zero.
        /// </summary>
        public RoundRobinStorageArray(int size)
        {
            _nextStorageIndex = 0;
            _storage = new T[size];
        }

        public T this[int index]
        {
            get
            {
                // expose only the actual number of items added.
                if (index >= StoredItemCount)
                {
                    throw new IndexOutOfRangeException();
                }

                // The index is a raw slot and not the age order; once wrapped, slot 0 is not the
                // oldest item.
                return _storage[index];
            }
        }

        public void Store(T value)
        {
            // store new item, step the index one up and wrap around.
            _storage[_nextStorageIndex] = value;
            // Example: size 3, storing 4 items writes slots 0, 1, 2, 0, so the oldest is
            // overwritten.
            _nextStorageIndex = (_nextStorageIndex + 1) % _storage.Length;

            // increment the number of items count, without exceeding the actual storage.
            if (_itemCount < _storage.Length)
            {
                _itemCount++;
            }
        }

        public int StorageSize
        {
            get { return _storage.Length; }
        }

        public int StoredItemCount
        {
            get { return _itemCount; }
        }

        public void Clear()
        {
            // Old values stay in the array but cannot be read because the count is 0.
            _itemCount = 0;
            _nextStorageIndex = 0;
        }
    }
}
