// Stands in for CSLA .NET (Csla.Core.FieldManager): written from the project's calls.
using System;
using System.Collections.Generic;

namespace Csla.Core.FieldManager
{
    /// <summary>A stored field value with its dirty flag.</summary>
    [Serializable]
    public class FieldData<T> : IFieldData<T>
    {
        private T _data;
        private bool _isDirty;

        public FieldData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public virtual T Value
        {
            get { return _data; }
            set
            {
                _data = value;
                _isDirty = true;
            }
        }

        object IFieldData.Value
        {
            get { return _data; }
            set { Value = value == null ? default(T) : (T)value; }
        }

        /// <summary>Dirty when written, or when it holds a child object that is dirty.</summary>
        public bool IsDirty
        {
            get
            {
                var child = _data as ITrackStatus;
                if (child != null && child.IsDirty)
                    return true;
                return _isDirty;
            }
        }

        public bool IsSelfDirty { get { return _isDirty; } }

        public void MarkClean()
        {
            _isDirty = false;
        }

        public override string ToString()
        {
            return _data == null ? string.Empty : _data.ToString();
        }
    }

    /// <summary>Holds the field values of one business object, keyed by the registered properties.</summary>
    [Serializable]
    public class FieldDataManager
    {
        private readonly Type _ownerType;
        /// <summary>
        /// Fields are kept by property name, so IPropertyInfo.Index is never read here, and
        /// GetChildren returns children in dictionary order. CSLA keeps fields in an array indexed
        /// by Index, which follows registration order.
        /// </summary>
        private readonly Dictionary<string, IFieldData> _fields = new Dictionary<string, IFieldData>();
        [NonSerialized]
        private List<IPropertyInfo> _properties;

        public FieldDataManager(Type ownerType)
        {
            _ownerType = ownerType;
        }

        /// <summary>Registered properties of the owner, in registration order.</summary>
        public List<IPropertyInfo> GetRegisteredProperties()
        {
            if (_properties == null)
                _properties = PropertyInfoManager.GetRegisteredProperties(_ownerType);
            return new List<IPropertyInfo>(_properties);
        }

        public IPropertyInfo GetRegisteredProperty(string propertyName)
        {
            foreach (var p in GetRegisteredProperties())
                if (p.Name == propertyName)
                    return p;
            throw new ArgumentOutOfRangeException("propertyName", propertyName);
        }

        /// <summary>True once a value has been stored for the property.</summary>
        public bool FieldExists(IPropertyInfo propertyInfo)
        {
            return _fields.ContainsKey(propertyInfo.Name);
        }

        public IFieldData GetFieldData(IPropertyInfo propertyInfo)
        {
            IFieldData data;
            _fields.TryGetValue(propertyInfo.Name, out data);
            return data;
        }

        /// <summary>All stored fields, in property registration order.</summary>
        public List<IFieldData> GetFieldDataList()
        {
            var result = new List<IFieldData>();
            foreach (var p in GetRegisteredProperties())
            {
                IFieldData data;
                if (_fields.TryGetValue(p.Name, out data))
                    result.Add(data);
            }
            return result;
        }

        /// <summary>All child objects held in fields.</summary>
        public List<object> GetChildren()
        {
            var result = new List<object>();
            foreach (var data in _fields.Values)
            {
                if (data.Value is IEditableBusinessObject || data.Value is IEditableCollection)
                    result.Add(data.Value);
            }
            return result;
        }

        internal IFieldData GetOrCreate(IPropertyInfo propertyInfo)
        {
            IFieldData data;
            if (!_fields.TryGetValue(propertyInfo.Name, out data))
            {
                data = propertyInfo.NewFieldData(propertyInfo.Name);
                _fields[propertyInfo.Name] = data;
            }
            return data;
        }

        public void SetFieldData(IPropertyInfo propertyInfo, object value)
        {
            GetOrCreate(propertyInfo).Value = value;
        }

        public void SetFieldData<P>(IPropertyInfo propertyInfo, P value)
        {
            var data = GetOrCreate(propertyInfo);
            var typed = data as IFieldData<P>;
            if (typed != null)
                typed.Value = value;
            else
                data.Value = Utilities.CoerceValue(propertyInfo.Type, value);
        }

        /// <summary>Stores a value without marking the field dirty.</summary>
        public void LoadFieldData(IPropertyInfo propertyInfo, object value)
        {
            var data = GetOrCreate(propertyInfo);
            data.Value = Utilities.CoerceValue(propertyInfo.Type, value);
            data.MarkClean();
        }

        public void LoadFieldData<P>(IPropertyInfo propertyInfo, P value)
        {
            var data = GetOrCreate(propertyInfo);
            var typed = data as IFieldData<P>;
            if (typed != null)
                typed.Value = value;
            else
                data.Value = Utilities.CoerceValue(propertyInfo.Type, value);
            data.MarkClean();
        }

        public void RemoveField(IPropertyInfo propertyInfo)
        {
            _fields.Remove(propertyInfo.Name);
        }

        /// <summary>True when the property's field was changed since the object was last marked clean.</summary>
        public bool IsFieldDirty(IPropertyInfo propertyInfo)
        {
            IFieldData data;
            return _fields.TryGetValue(propertyInfo.Name, out data) && data.IsDirty;
        }

        public bool IsDirty()
        {
            foreach (var data in _fields.Values)
                if (data.IsDirty)
                    return true;
            return false;
        }

        public bool IsSelfDirty()
        {
            foreach (var data in _fields.Values)
            {
                if (data.Value is ITrackStatus)
                    continue;
                if (data.IsDirty)
                    return true;
            }
            return false;
        }

        public bool IsValid()
        {
            foreach (var data in _fields.Values)
            {
                var child = data.Value as ITrackStatus;
                if (child != null && !child.IsValid)
                    return false;
            }
            return true;
        }

        public void MarkClean()
        {
            foreach (var data in _fields.Values)
                data.MarkClean();
        }
    }
}
