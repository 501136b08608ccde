// Stands in for CSLA .NET (Csla.CriteriaBase<T>, Csla.SingleCriteria<B, C>): written from the project's calls.
using System;
using System.Linq.Expressions;
using Csla.Core;

namespace Csla
{
    /// <summary>Criteria object carrying registered properties to a DataPortal_XYZ method.</summary>
    [Serializable]
    public abstract class CriteriaBase<T> : ManagedObjectBase
        where T : CriteriaBase<T>
    {
        protected CriteriaBase() { }

        protected static PropertyInfo<P> RegisterProperty<P>(PropertyInfo<P> info)
        {
            return Register(typeof(T), info);
        }

        protected static PropertyInfo<P> RegisterProperty<P>(Type objectType, PropertyInfo<P> info)
        {
            return Register(objectType, info);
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

        protected static PropertyInfo<P> RegisterProperty<P>(Expression<Func<T, object>> propertyLambdaExpression, string friendlyName, P defaultValue)
        {
            return Register<P>(typeof(T), propertyLambdaExpression, friendlyName, defaultValue, true, RelationshipTypes.None);
        }
    }

    /// <summary>Criteria holding a single value for business type B.</summary>
    [Serializable]
    public class SingleCriteria<B, C>
    {
        /// <summary>
        /// CSLA's SingleCriteria derives from CriteriaBase, but this class derives from nothing. It
        /// has no field manager and no registered properties, and only holds the value and the type
        /// B.
        /// </summary>
        private readonly C _value;

        public SingleCriteria(C value)
        {
            _value = value;
        }

        public C Value { get { return _value; } }

        public Type ObjectType { get { return typeof(B); } }
    }
}
