// Stands in for CSLA .NET (Csla.ReadOnlyListBase<T, C>): written from the project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Csla.Core;

namespace Csla
{
    /// <summary>Read-only list: changes are refused while IsReadOnly is set (the loader lifts it).</summary>
    [Serializable]
    public abstract class ReadOnlyListBase<T, C> : BindingList<C>, IReadOnlyCollection, ICloneable
        where T : ReadOnlyListBase<T, C>
    {
        private bool _isReadOnly = true;

        protected ReadOnlyListBase()
        {
            AllowNew = false;
            Initialize();
        }

        protected virtual void Initialize() { }

        /// <summary>While true, adding, removing or replacing items throws NotSupportedException.</summary>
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

        protected override void InsertItem(int index, C item)
        {
            CheckWritable();
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            CheckWritable();
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, C item)
        {
            CheckWritable();
            base.SetItem(index, item);
        }

        protected override void ClearItems()
        {
            CheckWritable();
            base.ClearItems();
        }

        public void AddRange(IEnumerable<C> range)
        {
            foreach (var item in range)
                Add(item);
        }

        public virtual T Clone()
        {
            return (T)ObjectCloner.Clone(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
