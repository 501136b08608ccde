// Stands in for CSLA .NET (Csla.NameValueListBase<K, V>): written from the project's calls.
using System;
using System.ComponentModel;
using Csla.Core;

namespace Csla
{
    /// <summary>Read-only list of key/value pairs.</summary>
    [Serializable]
    public abstract class NameValueListBase<K, V> : BindingList<NameValueListBase<K, V>.NameValuePair>, IReadOnlyCollection, ICloneable
    {
        private bool _isReadOnly = true;

        protected NameValueListBase()
        {
            // Only AllowNew is turned off here, so AllowEdit and AllowRemove keep BindingList's
            // true. CSLA's read-only binding lists turn off all three.
            AllowNew = false;
        }

        /// <summary>One key and its value.</summary>
        [Serializable]
        public class NameValuePair
        {
            private readonly K _key;
            private readonly V _value;

            public NameValuePair(K key, V value)
            {
                _key = key;
                _value = value;
            }

            public K Key { get { return _key; } }

            public V Value { get { return _value; } }

            public override string ToString()
            {
                return _value == null ? string.Empty : _value.ToString();
            }
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            protected set { _isReadOnly = value; }
        }

        private void CheckWritable()
        {
            if (_isReadOnly)
                throw new NotSupportedException("The list is read only.");
        }

        protected override void InsertItem(int index, NameValuePair item)
        {
            CheckWritable();
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, NameValuePair item)
        {
            CheckWritable();
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            CheckWritable();
            base.ClearItems();
        }

        /// <summary>Value of the first pair with the key, or the type's default.</summary>
        public V Value(K key)
        {
            foreach (var item in this)
                if (Equals(item.Key, key))
                    return item.Value;
            return default(V);
        }

        /// <summary>Key of the first pair with the value, or the type's default.</summary>
        public K Key(V value)
        {
            foreach (var item in this)
                if (Equals(item.Value, value))
                    return item.Key;
            return default(K);
        }

        public bool ContainsKey(K key)
        {
            foreach (var item in this)
                if (Equals(item.Key, key))
                    return true;
            return false;
        }

        public bool ContainsValue(V value)
        {
            foreach (var item in this)
                if (Equals(item.Value, value))
                    return true;
            return false;
        }

        public NameValuePair GetItemByKey(K key)
        {
            foreach (var item in this)
                if (Equals(item.Key, key))
                    return item;
            return null;
        }

        public NameValuePair GetItemByValue(V value)
        {
            foreach (var item in this)
                if (Equals(item.Value, value))
                    return item;
            return null;
        }

        object ICloneable.Clone()
        {
            return ObjectCloner.Clone(this);
        }
    }
}
