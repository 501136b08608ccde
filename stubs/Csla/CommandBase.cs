// Stands in for CSLA .NET (Csla.CommandBase<T>): written from the project's calls.
using System;
using System.Linq.Expressions;
using Csla.Core;

namespace Csla
{
    /// <summary>A command run through the data portal (DataPortal_Execute).</summary>
    [Serializable]
    public abstract class CommandBase<T> : ManagedObjectBase, ICommandObject
        where T : CommandBase<T>
    {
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

        /// <summary>The work of the command; runs inside the data portal.</summary>
        protected virtual void DataPortal_Execute()
        {
            throw new NotSupportedException("DataPortal_Execute is not implemented by " + GetType().Name);
        }
    }
}
