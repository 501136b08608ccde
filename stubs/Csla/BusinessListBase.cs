// Stands in for CSLA .NET (Csla.BusinessListBase<T, C>): written from the project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Csla.Core;

namespace Csla
{
    /// <summary>
    /// Editable list of child objects: removed children go to DeletedList, and saving the list
    /// deletes, inserts or updates the children.
    /// </summary>
    [Serializable]
    public abstract class BusinessListBase<T, C> : BindingList<C>, IEditableCollection, IParent, ISavable, ICloneable
        where T : BusinessListBase<T, C>
        where C : Core.IEditableBusinessObject
    {
        private MobileList<C> _deletedList;
        private bool _isChild;
        private IParent _parent;

        protected BusinessListBase()
        {
            AllowNew = false;
            Initialize();
        }

        protected virtual void Initialize() { }

        #region Deleted list

        /// <summary>Children removed from the list that still exist in the database.</summary>
        protected MobileList<C> DeletedList
        {
            get
            {
                if (_deletedList == null)
                    _deletedList = new MobileList<C>();
                return _deletedList;
            }
        }

        public bool ContainsDeleted(C item)
        {
            return DeletedList.Contains(item);
        }

        #endregion

        #region State

        public bool IsChild { get { return _isChild; } }

        protected void MarkAsChild()
        {
            _isChild = true;
        }

        internal void MarkAsChildInternal() { MarkAsChild(); }

        public virtual bool IsDirty
        {
            get
            {
                if (DeletedList.Count > 0)
                    return true;
                foreach (var child in this)
                    if (child.IsDirty)
                        return true;
                return false;
            }
        }

        public bool IsSelfDirty { get { return IsDirty; } }

        public virtual bool IsValid
        {
            get
            {
                foreach (var child in this)
                    if (!child.IsValid)
                        return false;
                return true;
            }
        }

        public bool IsSelfValid { get { return IsValid; } }

        bool ITrackStatus.IsNew { get { return false; } }

        bool ITrackStatus.IsDeleted { get { return false; } }

        public virtual bool IsSavable { get { return IsDirty && IsValid; } }

        public virtual bool IsBusy { get { return false; } }

        #endregion

        #region List changes

        protected override void InsertItem(int index, C item)
        {
            item.SetParent(this);
            base.InsertItem(index, item);
        }

        /// <summary>A removed child is marked deleted and kept in DeletedList unless it was never saved.</summary>
        protected override void RemoveItem(int index)
        {
            var child = this[index];
            base.RemoveItem(index);
            CopyToDeletedList(child);
        }

        protected override void SetItem(int index, C item)
        {
            var child = this[index];
            item.SetParent(this);
            base.SetItem(index, item);
            if (!ReferenceEquals(child, item))
                CopyToDeletedList(child);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(0);
            base.ClearItems();
        }

        private void CopyToDeletedList(C child)
        {
            if (child == null)
                return;
            // This stub marks only child objects deleted and quietly skips any other item. In
            // CSLA, DeleteChild on an object not marked as child throws NotSupportedException.
            if (child.IsChild)
                child.DeleteChild();
            if (!child.IsNew && !DeletedList.Contains(child))
                DeletedList.Add(child);
        }

        public void AddRange(IEnumerable<C> range)
        {
            foreach (var item in range)
                Add(item);
        }

        void IEditableCollection.RemoveChild(IEditableBusinessObject child)
        {
            Remove((C)child);
        }

        void IParent.RemoveChild(IEditableBusinessObject child)
        {
            Remove((C)child);
        }

        void IParent.ApplyEditChild(IEditableBusinessObject child) { }

        IParent IParent.Parent { get { return _parent; } }

        protected IParent Parent { get { return _parent; } }

        void IEditableCollection.SetParent(IParent parent)
        {
            _parent = parent;
        }

        #endregion

        #region Edit levels

        /// <summary>
        /// BeginEdit, CancelEdit and ApplyEdit do nothing in this stub. CancelEdit therefore
        /// neither restores removed children nor drops added ones, as CSLA's undo does.
        /// </summary>
        public void BeginEdit() { }

        public void CancelEdit() { }

        public void ApplyEdit() { }

        #endregion

        #region Save

        /// <summary>Saves a root list through the data portal (DataPortal_Update).</summary>
        public virtual T Save()
        {
            if (IsChild)
                throw new InvalidOperationException("A child list can not be saved directly; save its parent.");
            if (!IsValid)
                throw new Rules.ValidationException("Object is not valid and can not be saved");
            T result;
            if (IsDirty)
                result = DataPortal.Update<T>((T)this);
            else
                result = (T)this;
            OnSaved(result, null);
            return result;
        }

        object ISavable.Save()
        {
            return Save();
        }

        [field: NonSerialized]
        public event EventHandler<SavedEventArgs> Saved;

        protected virtual void OnSaved(T newObject, Exception e)
        {
            var handler = Saved;
            if (handler != null)
                handler(this, new SavedEventArgs(newObject, e, null));
        }

        public virtual T Clone()
        {
            return (T)ObjectCloner.Clone(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region Data portal methods

        protected virtual void DataPortal_Create() { }

        /// <summary>
        /// In CSLA, a root list's DataPortal_Update throws NotSupportedException unless it is
        /// overridden. This stub instead saves the children through Child_Update.
        /// </summary>
        protected virtual void DataPortal_Update()
        {
            Child_Update();
        }

        protected virtual void Child_Create() { }

        /// <summary>Deletes the removed children, then inserts or updates the dirty ones.</summary>
        protected virtual void Child_Update(params object[] parameters)
        {
            var raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                foreach (var child in DeletedList)
                    DataPortal.UpdateChild(child, parameters);
                DeletedList.Clear();
                foreach (var child in this)
                    if (child.IsDirty)
                        DataPortal.UpdateChild(child, parameters);
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }
        }

        #endregion
    }
}
