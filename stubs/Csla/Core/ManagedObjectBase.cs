// Stands in for CSLA .NET (Csla.Core.ManagedObjectBase): written from the project's calls.
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Csla.Core.FieldManager;

namespace Csla.Core
{
    /// <summary>Field storage for registered properties, shared by every object base.</summary>
    [Serializable]
    public abstract class ManagedObjectBase : IManageProperties
    {
        private FieldDataManager _fieldManager;

        /// <summary>The field values of this object.</summary>
        protected FieldDataManager FieldManager
        {
            get
            {
                if (_fieldManager == null)
                    _fieldManager = new FieldDataManager(GetType());
                return _fieldManager;
            }
        }

        internal FieldDataManager Fields { get { return FieldManager; } }

        #region Registration helpers

        internal static PropertyInfo<P> Register<P>(Type objectType, PropertyInfo<P> info)
        {
            return PropertyInfoManager.RegisterProperty(objectType, info);
        }

        internal static PropertyInfo<P> Register<P>(Type objectType, LambdaExpression expression, string friendlyName, P defaultValue, bool hasDefault, RelationshipTypes relationship)
        {
            var name = PropertyInfoManager.GetPropertyName(expression);
            var info = hasDefault
                ? new PropertyInfo<P>(name, friendlyName, defaultValue, relationship)
                : new PropertyInfo<P>(name, friendlyName, relationship);
            return PropertyInfoManager.RegisterProperty(objectType, info);
        }

        #endregion

        #region Read / load

        /// <summary>Value of a property without authorization checks; the default value when never set.</summary>
        protected P ReadProperty<P>(PropertyInfo<P> propertyInfo)
        {
            var data = FieldManager.GetFieldData(propertyInfo);
            if (data == null)
                return propertyInfo.DefaultValue;
            var typed = data as IFieldData<P>;
            if (typed != null)
                return typed.Value;
            return (P)Utilities.CoerceValue(typeof(P), data.Value);
        }

        protected object ReadProperty(IPropertyInfo propertyInfo)
        {
            var data = FieldManager.GetFieldData(propertyInfo);
            if (data == null)
                return propertyInfo.DefaultValue;
            return data.Value;
        }

        /// <summary>Stores a value without dirty marking, rules or authorization.</summary>
        protected void LoadProperty<P>(PropertyInfo<P> propertyInfo, P newValue)
        {
            FieldManager.LoadFieldData<P>(propertyInfo, newValue);
            OnChildLoaded(newValue);
        }

        protected void LoadProperty(IPropertyInfo propertyInfo, object newValue)
        {
            FieldManager.LoadFieldData(propertyInfo, newValue);
            OnChildLoaded(newValue);
        }

        /// <summary>Hook for bases that keep child objects (parent links).</summary>
        internal virtual void OnChildLoaded(object value) { }

        #endregion

        #region IManageProperties

        bool IManageProperties.FieldExists(IPropertyInfo property)
        {
            return FieldManager.FieldExists(property);
        }

        object IManageProperties.ReadProperty(IPropertyInfo propertyInfo)
        {
            return ReadProperty(propertyInfo);
        }

        void IManageProperties.LoadProperty(IPropertyInfo propertyInfo, object newValue)
        {
            LoadProperty(propertyInfo, newValue);
        }

        void IManageProperties.LoadPropertyMarkDirty(IPropertyInfo propertyInfo, object newValue)
        {
            LoadPropertyMarkDirty(propertyInfo, newValue);
        }

        /// <summary>
        /// This stub loads the value through LoadProperty, so the field ends up clean unless a
        /// subclass overrides this method. The CSLA method of this name leaves the field marked
        /// dirty.
        /// </summary>
        internal virtual void LoadPropertyMarkDirty(IPropertyInfo propertyInfo, object newValue)
        {
            LoadProperty(propertyInfo, newValue);
        }

        #endregion

        [OnDeserialized]
        private void OnDeserializedHandler(StreamingContext context)
        {
            OnDeserializedInternal(context);
            OnDeserialized(context);
        }

        internal virtual void OnDeserializedInternal(StreamingContext context) { }

        /// <summary>Called after the object was deserialized (clone).</summary>
        protected virtual void OnDeserialized(StreamingContext context) { }
    }
}
