// Stands in for CSLA .NET (Csla.Core.BusinessBase): written from the project's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security;
using Csla.Rules;

namespace Csla.Core
{
    /// <summary>
    /// State of an editable object (new, dirty, deleted, child), its rules and property access.
    /// </summary>
    [Serializable]
    public abstract class BusinessBase : ManagedObjectBase, IEditableBusinessObject, INotifyPropertyChanged, IParent, ISupportUndo, IDataErrorInfo
    {
        private bool _isNew = true;
        private bool _isDeleted;
        private bool _isDirty = true;
        private bool _isChild;
        private IParent _parent;
        private BusinessRules _businessRules;
        [NonSerialized]
        private bool _bypassPropertyChecks;
        /// <summary>
        /// Subscribers are never serialized, so a serialized copy starts with no PropertyChanged
        /// handlers. CSLA keeps the handlers whose targets are serializable.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;

        protected BusinessBase()
        {
            Initialize();
            InitializeBusinessRules();
        }

        /// <summary>Called first when the object is constructed.</summary>
        protected virtual void Initialize() { }

        private void InitializeBusinessRules()
        {
            BusinessRules.InitializeTypeRules(AddBusinessRules);
        }

        /// <summary>Registers the type's rules; runs once per type.</summary>
        protected virtual void AddBusinessRules() { }

        #region State

        public virtual bool IsNew { get { return _isNew; } }

        public virtual bool IsDeleted { get { return _isDeleted; } }

        public virtual bool IsSelfDirty { get { return _isDirty; } }

        /// <summary>Dirty itself or any child object it holds is dirty.</summary>
        public virtual bool IsDirty
        {
            get { return IsSelfDirty || FieldManager.IsDirty(); }
        }

        public virtual bool IsSelfValid { get { return BusinessRules.IsValid; } }

        /// <summary>No broken error rules here or in any child object.</summary>
        public virtual bool IsValid
        {
            get { return IsSelfValid && FieldManager.IsValid(); }
        }

        /// <summary>
        /// Unlike CSLA, no create, edit or delete authorization is consulted here. Only dirtiness,
        /// validity and IsBusy decide.
        /// </summary>
        public virtual bool IsSavable
        {
            get { return IsDirty && IsValid && !IsBusy; }
        }

        public bool IsChild { get { return _isChild; } }

        /// <summary>
        /// Always false in this stub. In CSLA an object reports busy while asynchronous rules run
        /// on it or on a child.
        /// </summary>
        public virtual bool IsBusy { get { return false; } }

        protected virtual void MarkNew()
        {
            _isNew = true;
            _isDeleted = false;
            MarkDirty();
        }

        protected virtual void MarkOld()
        {
            _isNew = false;
            MarkClean();
        }

        protected void MarkDeleted()
        {
            _isDeleted = true;
            MarkDirty();
        }

        protected void MarkDirty()
        {
            MarkDirty(false);
        }

        protected void MarkDirty(bool suppressEvent)
        {
            _isDirty = true;
            if (!suppressEvent)
                OnUnknownPropertyChanged();
        }

        /// <summary>
        /// CSLA's MarkClean also raises a change event for an unknown property. This stub raises
        /// none, so bound views are not told that MarkOld left the object clean.
        /// </summary>
        protected void MarkClean()
        {
            _isDirty = false;
            FieldManager.MarkClean();
        }

        protected void MarkAsChild()
        {
            _isChild = true;
        }

        internal void MarkOldInternal() { MarkOld(); }
        internal void MarkNewInternal() { MarkNew(); }
        internal void MarkAsChildInternal() { MarkAsChild(); }

        /// <summary>Marks a root object for deletion; the next save deletes it.</summary>
        public virtual void Delete()
        {
            if (IsChild)
                throw new NotSupportedException("A child object can not be deleted directly; remove it from its parent collection.");
            MarkDeleted();
        }

        /// <summary>Called by the parent collection when the child is removed.</summary>
        internal void DeleteChildInternal()
        {
            if (!IsChild)
                throw new NotSupportedException("Only a child object can be deleted by its parent.");
            MarkDeleted();
        }

        public void DeleteChild()
        {
            DeleteChildInternal();
        }

        #endregion

        #region Parent

        protected IParent Parent { get { return _parent; } }

        IParent IParent.Parent { get { return _parent; } }

        internal void SetParentInternal(IParent parent)
        {
            _parent = parent;
        }

        void IEditableBusinessObject.SetParent(IParent parent)
        {
            _parent = parent;
        }

        void IParent.ApplyEditChild(IEditableBusinessObject child) { }

        void IParent.RemoveChild(IEditableBusinessObject child) { }

        internal override void OnChildLoaded(object value)
        {
            var child = value as IEditableBusinessObject;
            if (child != null)
                child.SetParent(this);
            var list = value as IEditableCollection;
            if (list != null)
                list.SetParent(this);
        }

        #endregion

        #region Rules

        protected BusinessRules BusinessRules
        {
            get
            {
                if (_businessRules == null)
                    _businessRules = new BusinessRules(this);
                return _businessRules;
            }
        }

        /// <summary>Runs every rule of the active rule set on this object.</summary>
        protected virtual void CheckObjectRules()
        {
            BusinessRules.CheckRules();
        }

        public virtual BrokenRulesCollection BrokenRulesCollection
        {
            get { return BusinessRules.GetBrokenRules(); }
        }

        public BrokenRulesCollection GetBrokenRules()
        {
            return BusinessRules.GetBrokenRules();
        }

        string IDataErrorInfo.Error
        {
            get { return IsSelfValid ? string.Empty : BrokenRulesCollection.ToString(); }
        }

        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                var rule = BrokenRulesCollection.GetFirstBrokenRule(columnName);
                return rule == null ? string.Empty : rule.Description;
            }
        }

        #endregion

        #region Authorization

        /// <summary>
        /// Every read is allowed in this stub, so the throwing path of GetProperty never fires
        /// here. CSLA checks the read authorization rules registered for the property.
        /// </summary>
        public virtual bool CanReadProperty(IPropertyInfo property)
        {
            return true;
        }

        public bool CanReadProperty(IPropertyInfo property, bool throwOnFalse)
        {
            var result = CanReadProperty(property);
            if (throwOnFalse && !result)
                throw new SecurityException(string.Format("Property get not allowed: {0}", property.Name));
            return result;
        }

        public virtual bool CanReadProperty(string propertyName)
        {
            return CanReadProperty(FieldManager.GetRegisteredProperty(propertyName));
        }

        /// <summary>
        /// Every write is allowed here, unlike CSLA, which applies the property's write
        /// authorization rules.
        /// </summary>
        public virtual bool CanWriteProperty(IPropertyInfo property)
        {
            return true;
        }

        public bool CanWriteProperty(IPropertyInfo property, bool throwOnFalse)
        {
            var result = CanWriteProperty(property);
            if (throwOnFalse && !result)
                throw new SecurityException(string.Format("Property set not allowed: {0}", property.Name));
            return result;
        }

        public virtual bool CanWriteProperty(string propertyName)
        {
            return CanWriteProperty(FieldManager.GetRegisteredProperty(propertyName));
        }

        /// <summary>
        /// Always true here. CSLA checks execute-method authorization rules.
        /// </summary>
        public virtual bool CanExecuteMethod(string methodName)
        {
            return true;
        }

        #endregion

        #region Property access

        /// <summary>While disposed-of scope is open, SetProperty skips authorization and rules.</summary>
        protected IDisposable BypassPropertyChecks
        {
            get { return new BypassScope(this); }
        }

        private sealed class BypassScope : IDisposable
        {
            private readonly BusinessBase _owner;
            private readonly bool _previous;

            public BypassScope(BusinessBase owner)
            {
                _owner = owner;
                _previous = owner._bypassPropertyChecks;
                owner._bypassPropertyChecks = true;
            }

            public void Dispose()
            {
                _owner._bypassPropertyChecks = _previous;
            }
        }

        protected bool IsBypassingPropertyChecks { get { return _bypassPropertyChecks; } }

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo)
        {
            if (!_bypassPropertyChecks && !CanReadProperty(propertyInfo, true))
                return propertyInfo.DefaultValue;
            return ReadProperty(propertyInfo);
        }

        protected object GetProperty(IPropertyInfo propertyInfo)
        {
            if (!_bypassPropertyChecks && !CanReadProperty(propertyInfo, true))
                return propertyInfo.DefaultValue;
            return ReadProperty(propertyInfo);
        }

        /// <summary>Changes a value: authorization, dirty marking, rules of the property, change event.</summary>
        protected void SetProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            if (!_bypassPropertyChecks)
                CanWriteProperty(propertyInfo, true);
            if (newValue == null && typeof(P) == typeof(string))
                newValue = (P)(object)string.Empty;
            var oldValue = ReadProperty(propertyInfo);
            if (FieldManager.FieldExists(propertyInfo) && Equals(oldValue, newValue))
                return;
            FieldManager.SetFieldData<P>(propertyInfo, newValue);
            OnChildLoaded(newValue);
            if (_bypassPropertyChecks)
                MarkDirty(true);
            else
                PropertyHasChanged(propertyInfo);
        }

        /// <summary>Sets a property whose declared type differs from P; the value is converted.</summary>
        protected void SetProperty<P>(IPropertyInfo propertyInfo, P newValue)
        {
            SetProperty(propertyInfo, (object)newValue);
        }

        protected void SetProperty(IPropertyInfo propertyInfo, object newValue)
        {
            if (!_bypassPropertyChecks)
                CanWriteProperty(propertyInfo, true);
            var value = Utilities.CoerceValue(propertyInfo.Type, newValue);
            var oldValue = ReadProperty(propertyInfo);
            if (FieldManager.FieldExists(propertyInfo) && Equals(oldValue, value))
                return;
            FieldManager.SetFieldData(propertyInfo, value);
            OnChildLoaded(value);
            if (_bypassPropertyChecks)
                MarkDirty(true);
            else
                PropertyHasChanged(propertyInfo);
        }

        internal override void LoadPropertyMarkDirty(IPropertyInfo propertyInfo, object newValue)
        {
            var value = Utilities.CoerceValue(propertyInfo.Type, newValue);
            var oldValue = ReadProperty(propertyInfo);
            if (FieldManager.FieldExists(propertyInfo) && Equals(oldValue, value))
                return;
            FieldManager.SetFieldData(propertyInfo, value);
            MarkDirty(true);
            OnPropertyChanged(propertyInfo.Name);
        }

        /// <summary>Marks the object dirty, checks the property's rules and raises the change events.</summary>
        protected virtual void PropertyHasChanged(IPropertyInfo property)
        {
            MarkDirty(true);
            var affected = BusinessRules.CheckRules(property);
            foreach (var name in affected)
                OnPropertyChanged(name);
            if (!affected.Contains(property.Name))
                OnPropertyChanged(property.Name);
        }

        protected void PropertyHasChanged(string propertyName)
        {
            PropertyHasChanged(FieldManager.GetRegisteredProperty(propertyName));
        }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(_propertyChanged, value); }
            remove { _propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(_propertyChanged, value); }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = _propertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(IPropertyInfo propertyInfo)
        {
            OnPropertyChanged(propertyInfo.Name);
        }

        protected virtual void OnUnknownPropertyChanged()
        {
            OnPropertyChanged(string.Empty);
        }

        #endregion

        #region Edit levels

        // Undo is not kept: edits apply directly.
        public void BeginEdit() { }

        /// <summary>
        /// Nothing is restored here. In CSLA, CancelEdit rolls the fields back to the snapshot
        /// taken by the matching BeginEdit, which also undoes the dirty state set by the edits.
        /// </summary>
        public void CancelEdit() { }

        public void ApplyEdit() { }

        #endregion

        /// <summary>Identity value of the object, used by ToString, Equals and GetHashCode.</summary>
        protected virtual object GetIdValue()
        {
            return null;
        }

        /// <summary>
        /// Objects of one type are equal when their identity values are (a list's Contains, as the
        /// callers' duplicate checks use it); without an identity value, only the object itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            var id = GetIdValue();
            if (id == null || obj == null || obj.GetType() != GetType())
                return ReferenceEquals(this, obj);
            return id.Equals(((BusinessBase)obj).GetIdValue());
        }

        public override int GetHashCode()
        {
            var id = GetIdValue();
            return id == null ? base.GetHashCode() : id.GetHashCode();
        }

        public override string ToString()
        {
            var id = GetIdValue();
            return id == null ? base.ToString() : id.ToString();
        }

        #region Data portal hooks

        internal void CallMarkClean() { MarkClean(); }

        #endregion
    }
}
