using System.Collections;
using System.Collections.Generic;

namespace App.Singletons
{
    /// <summary>
    /// The items a DataViewerForm holds, enumerated in the order they were added.
    /// </summary>
    public sealed class ItemStore<T> : IEnumerable<T>
    {
        private List<T> m_items = new List<T>();

        public void Add(T item)
            {
            m_items.Add(item);
            }

        public IEnumerator<T> GetEnumerator()
            {
            return m_items.GetEnumerator();
            }

        IEnumerator IEnumerable.GetEnumerator()
            {
            return GetEnumerator();
            }
    }

    /// <summary>
    /// A reference to an item listed in a DataViewerForm; its callers only keep it in a list.
    /// </summary>
    public sealed class ItemRef
    {
    }
}
