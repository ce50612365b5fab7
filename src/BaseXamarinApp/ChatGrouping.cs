using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BaseXamarinApp
{
    /// <summary>
    /// One group of a grouped list: the items plus the Key that the group header binds to.
    /// </summary>
    public class ChatGrouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public ChatGrouping(K key, IEnumerable<T> items)
            : base(items)
        {
            Key = key;
        }
    }
}
