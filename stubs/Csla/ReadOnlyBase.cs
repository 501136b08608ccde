// Stands in for CSLA .NET (Csla.ReadOnlyBase<T>): written from the project's calls.
using System;
using System.Linq.Expressions;
using System.Security;
using Csla.Core;

namespace Csla
{
    /// <summary>Read-only business object: registered properties loaded by the data portal.</summary>
    [Serializable]
    public abstract class ReadOnlyBase<T> : ManagedObjectBase, IReadOnlyObject, ICloneable, System.ComponentModel.INotifyPropertyChanged
        where T : ReadOnlyBase<T>
    {
        private Rules.BusinessRules _businessRules;

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(IPropertyInfo propertyInfo)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyInfo.Name));
        }

        protected ReadOnlyBase()
        {
            BusinessRules.InitializeTypeRules(AddBusinessRules);
        }

        /// <summary>Rules registered for the type; a read-only object does not run validation rules.</summary>
        protected Rules.BusinessRules BusinessRules
        {
            get
            {
                if (_businessRules == null)
                    _businessRules = new Rules.BusinessRules(this);
                return _businessRules;
            }
        }

        /// <summary>Registers the type's rules; runs once per type.</summary>
        protected virtual void AddBusinessRules() { }

        #region Register properties

        protected static PropertyInfo<P> RegisterProperty<P>(Type objectType, PropertyInfo<P> info)
        {
            return Register(objectType, info);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(PropertyInfo<P> info)
        {
            return Register(typeof(T), info);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(string propertyName)
        {
            return Register(typeof(T), new PropertyInfo<P>(propertyName));
        }

        protected static PropertyInfo<P> RegisterProperty<P>(string propertyName, string friendlyName)
        {
            return Register(typeof(T), new PropertyInfo<P>(propertyName, friendlyName));
        }

        protected static PropertyInfo<P> RegisterProperty<P>(string propertyName, string friendlyName, P defaultValue)
        {
            return Register(typeof(T), new PropertyInfo<P>(propertyName, friendlyName, defaultValue));
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, P>> propertyLambdaExpression)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, null, default(P), false, RelationshipTypes.None);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Type objectType, Expression<Func<T, object>> propertyLambdaExpression)
        {
            return Register<P>(objectType, propertyLambdaExpression, null, default(P), false, RelationshipTypes.None);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Type objectType, Expression<Func<T, object>> propertyLambdaExpression, string friendlyName)
        {
            return Register<P>(objectType, propertyLambdaExpression, friendlyName, default(P), false, RelationshipTypes.None);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, null, default(P), false, RelationshipTypes.None);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression, string friendlyName)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, friendlyName, default(P), false, RelationshipTypes.None);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression, RelationshipTypes relationship)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, null, default(P), false, relationship);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression, string friendlyName, RelationshipTypes relationship)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, friendlyName, default(P), false, relationship);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression, string friendlyName, P defaultValue)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, friendlyName, defaultValue, true, RelationshipTypes.None);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression, string friendlyName, P defaultValue, RelationshipTypes relationship)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, friendlyName, defaultValue, true, relationship);
        }

        #endregion

        #region Authorization

        public virtual bool CanReadProperty(IPropertyInfo property)
        {
            // This stub always returns true. CSLA checks the type's read authorization rules here.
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

        public bool CanReadProperty(string propertyName, bool throwOnFalse)
        {
            return CanReadProperty(FieldManager.GetRegisteredProperty(propertyName), throwOnFalse);
        }

        public virtual bool CanExecuteMethod(string methodName)
        {
            // This stub always returns true. CSLA checks the type's execute authorization rules
            // here.
            return true;
        }

        #endregion

        #region Property access

        protected P GetProperty<P>(PropertyInfo<P> propertyInfo)
        {
            if (!CanReadProperty(propertyInfo, true))
                return propertyInfo.DefaultValue;
            return ReadProperty(propertyInfo);
        }

        protected object GetProperty(IPropertyInfo propertyInfo)
        {
            if (!CanReadProperty(propertyInfo, true))
                return propertyInfo.DefaultValue;
            return ReadProperty(propertyInfo);
        }

        #endregion

        /// <summary>Identity value of the object, used by ToString.</summary>
        protected virtual object GetIdValue()
        {
            return null;
        }

        public override string ToString()
        {
            var id = GetIdValue();
            return id == null ? base.ToString() : id.ToString();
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
