// Stands in for CSLA .NET (Csla.BusinessBase<T>): written from the project's calls.
using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.Serialization.Formatters.Binary;
using Csla.Core;

namespace Csla
{
    /// <summary>Editable business object: property registration, Save and the data portal methods.</summary>
    [Serializable]
    public abstract class BusinessBase<T> : Core.BusinessBase, ISavable, ICloneable
        where T : BusinessBase<T>
    {
        #region Register properties

        protected static PropertyInfo<P> RegisterProperty<P>(Type type, PropertyInfo<P> info)
        {
            return Register(type, info);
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

        #region Save

        /// <summary>
        /// Saves a root object through the data portal: insert when new, update when old,
        /// delete when marked deleted. An invalid object is refused with ValidationException.
        /// </summary>
        public virtual T Save()
        {
            // CSLA's Save also refuses an object that has an open edit level or is busy. This stub
            // checks only child state, validity and dirtiness. The two missing checks change
            // nothing here, because undo is not kept and IsBusy is always false.
            if (IsChild)
                throw new InvalidOperationException("A child object can not be saved directly; save its parent.");
            if (!IsValid && !IsDeleted)
                throw new Rules.ValidationException("Object is not valid and can not be saved: " + BrokenRulesCollection.ToString());
            T result;
            if (IsDirty)
                result = DataPortal.Update<T>((T)this);
            else
                result = (T)this;
            OnSaved(result, null);
            return result;
        }

        /// <summary>Saves, and with forceUpdate treats a new object as existing (update instead of insert).</summary>
        public T Save(bool forceUpdate)
        {
            if (forceUpdate && IsNew)
            {
                MarkOld();
                MarkDirty(true);
            }
            return Save();
        }

        object ISavable.Save()
        {
            return Save();
        }

        /// <summary>
        /// Handlers are never serialized, so a copy made by Clone starts with no Saved subscribers.
        /// CSLA keeps the handlers whose targets are serializable across serialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<SavedEventArgs> Saved;

        protected virtual void OnSaved(T newObject, Exception e)
        {
            var handler = Saved;
            if (handler != null)
                handler(this, new SavedEventArgs(newObject, e, null));
        }

        #endregion

        #region Clone

        /// <summary>Deep copy through binary serialization.</summary>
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

        /// <summary>Default create: runs the rules on the new object.</summary>
        [RunLocal]
        protected virtual void DataPortal_Create()
        {
            BusinessRules.CheckRules();
        }

        protected virtual void DataPortal_Insert()
        {
            throw new NotSupportedException("DataPortal_Insert is not implemented by " + GetType().Name);
        }

        protected virtual void DataPortal_Update()
        {
            throw new NotSupportedException("DataPortal_Update is not implemented by " + GetType().Name);
        }

        protected virtual void DataPortal_DeleteSelf()
        {
            throw new NotSupportedException("DataPortal_DeleteSelf is not implemented by " + GetType().Name);
        }

        /// <summary>Default child create: runs the rules on the new child.</summary>
        protected virtual void Child_Create()
        {
            BusinessRules.CheckRules();
        }

        #endregion
    }
}
