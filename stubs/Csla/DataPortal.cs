// Stands in for CSLA .NET (Csla.DataPortal, local data portal): written from the project's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Transactions;
using Csla.Reflection;

namespace Csla
{
    /// <summary>
    /// Local data portal: builds objects through their non-public constructor and calls their
    /// DataPortal_XYZ / Child_XYZ methods (chosen by the argument types), wrapping methods marked
    /// [Transactional(TransactionalTypes.TransactionScope)] in a TransactionScope.
    /// </summary>
    public static class DataPortal
    {
        #region Root operations

        public static T Create<T>()
        {
            return (T)Create(typeof(T), new object[0]);
        }

        public static T Create<T>(object criteria)
        {
            return (T)Create(typeof(T), new[] { criteria });
        }

        public static T Create<T>(params object[] criteria)
        {
            return (T)Create(typeof(T), criteria ?? new object[] { null });
        }

        public static object Create(Type objectType, object criteria)
        {
            return Create(objectType, new[] { criteria });
        }

        private static object Create(Type objectType, object[] args)
        {
            var obj = NewObject(objectType);
            // Marked new first, so a create method that loads an existing row may mark it old.
            var bb = obj as Core.BusinessBase;
            if (bb != null)
                bb.MarkNewInternal();
            Run("DataPortal.Create", obj, "DataPortal_Create", args, true);
            return obj;
        }

        public static T Fetch<T>()
        {
            return (T)Fetch(typeof(T), new object[0]);
        }

        public static T Fetch<T>(object criteria)
        {
            return (T)Fetch(typeof(T), new[] { criteria });
        }

        /// <summary>Fetch with several criteria values, passed to DataPortal_Fetch(a, b, ...).</summary>
        public static T Fetch<T>(params object[] criteria)
        {
            return (T)Fetch(typeof(T), criteria ?? new object[] { null });
        }

        public static object Fetch(Type objectType, object criteria)
        {
            return Fetch(objectType, new[] { criteria });
        }

        private static object Fetch(Type objectType, object[] args)
        {
            var obj = NewObject(objectType);
            // Marked old first, as CSLA does, so a fetch that finds no row may mark it new.
            var bb = obj as Core.BusinessBase;
            if (bb != null)
                bb.MarkOldInternal();
            Run("DataPortal.Fetch", obj, "DataPortal_Fetch", args, true);
            if (bb != null && !bb.IsNew)
                bb.MarkOldInternal();
            return obj;
        }

        /// <summary>Saves a root object: DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf.</summary>
        public static T Update<T>(T obj)
        {
            return (T)Update((object)obj);
        }

        public static object Update(object obj)
        {
            // The caller's own instance goes through DataPortal_XYZ and is returned. CSLA's local
            // data portal, with AutoCloneOnUpdate on (its default), saves a clone and returns that
            // clone, so the caller's object is left as it was if the save fails.
            if (obj == null)
                throw new ArgumentNullException("obj");
            var bb = obj as Core.BusinessBase;
            if (bb != null)
            {
                if (bb.IsDeleted)
                {
                    if (!bb.IsNew)
                        Run("DataPortal.Update", obj, "DataPortal_DeleteSelf", new object[0], true);
                    bb.MarkNewInternal();
                }
                else if (bb.IsNew)
                {
                    Run("DataPortal.Update", obj, "DataPortal_Insert", new object[0], true);
                    bb.MarkOldInternal();
                }
                else
                {
                    Run("DataPortal.Update", obj, "DataPortal_Update", new object[0], true);
                    bb.MarkOldInternal();
                }
                return obj;
            }
            if (IsCommand(obj))
            {
                Run("DataPortal.Execute", obj, "DataPortal_Execute", new object[0], true);
                return obj;
            }
            Run("DataPortal.Update", obj, "DataPortal_Update", new object[0], true);
            return obj;
        }

        public static void Delete<T>(object criteria)
        {
            Delete(typeof(T), criteria);
        }

        /// <summary>Delete where the business type comes from the criteria (SingleCriteria, or a criteria class nested in the business class).</summary>
        public static void Delete(object criteria)
        {
            Delete(GetObjectType(criteria), criteria);
        }

        private static Type GetObjectType(object criteria)
        {
            if (criteria == null)
                throw new ArgumentNullException("criteria");
            var property = criteria.GetType().GetProperty("ObjectType", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property != null && property.PropertyType == typeof(Type))
                return (Type)property.GetValue(criteria, null);
            if (criteria.GetType().DeclaringType != null)
                return criteria.GetType().DeclaringType;
            throw new ArgumentException("The business object type can not be found from the criteria " + criteria.GetType().FullName);
        }

        public static void Delete(Type objectType, object criteria)
        {
            var obj = NewObject(objectType);
            Run("DataPortal.Delete", obj, "DataPortal_Delete", new[] { criteria }, true);
        }

        /// <summary>Runs a command object's DataPortal_Execute and returns it.</summary>
        public static T Execute<T>(T obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            Run("DataPortal.Execute", obj, "DataPortal_Execute", new object[0], true);
            return obj;
        }

        #endregion

        #region Child operations

        /// <summary>New child object: marked as child, Child_Create called with the parameters.</summary>
        public static T CreateChild<T>(params object[] parameters)
        {
            return (T)CreateChild(typeof(T), parameters);
        }

        public static object CreateChild(Type objectType, params object[] parameters)
        {
            var obj = NewObject(objectType);
            MarkAsChild(obj);
            // Marked new first, so a Child_Create that loads an existing row may mark it old.
            var bb = obj as Core.BusinessBase;
            if (bb != null)
                bb.MarkNewInternal();
            Run("ChildDataPortal.Create", obj, "Child_Create", parameters ?? new object[0], false);
            return obj;
        }

        /// <summary>Existing child object: marked as child, Child_Fetch called, then marked old.</summary>
        public static T FetchChild<T>(params object[] parameters)
        {
            return (T)FetchChild(typeof(T), parameters);
        }

        public static object FetchChild(Type objectType, params object[] parameters)
        {
            var obj = NewObject(objectType);
            MarkAsChild(obj);
            Run("ChildDataPortal.Fetch", obj, "Child_Fetch", parameters ?? new object[0], true);
            var bb = obj as Core.BusinessBase;
            if (bb != null)
                bb.MarkOldInternal();
            return obj;
        }

        /// <summary>Saves a child: Child_DeleteSelf, Child_Insert or Child_Update; a list runs its Child_Update.</summary>
        public static void UpdateChild(object child, params object[] parameters)
        {
            if (child == null)
                return;
            parameters = parameters ?? new object[0];
            var bb = child as Core.BusinessBase;
            if (bb != null)
            {
                if (bb.IsDeleted)
                {
                    if (!bb.IsNew)
                        Run("ChildDataPortal.Update", child, "Child_DeleteSelf", parameters, false);
                    bb.MarkNewInternal();
                }
                else if (bb.IsNew)
                {
                    Run("ChildDataPortal.Update", child, "Child_Insert", parameters, false);
                    bb.MarkOldInternal();
                }
                else if (bb.IsDirty)
                {
                    Run("ChildDataPortal.Update", child, "Child_Update", parameters, false);
                    bb.MarkOldInternal();
                }
                return;
            }
            Run("ChildDataPortal.Update", child, "Child_Update", parameters, false);
        }

        #endregion

        #region Invocation

        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        private static bool IsCommand(object obj)
        {
            return obj is Core.ICommandObject;
        }

        private static void MarkAsChild(object obj)
        {
            var bb = obj as Core.BusinessBase;
            if (bb != null)
            {
                bb.MarkAsChildInternal();
                return;
            }
            // BusinessListBase<,>: generic, reached through its MarkAsChild
            var method = FindMethod(obj.GetType(), "MarkAsChild", new object[0]);
            if (method != null)
                method.Invoke(obj, null);
        }

        /// <summary>Builds the object through its (usually private) parameterless constructor.</summary>
        private static object NewObject(Type objectType)
        {
            try
            {
                return Activator.CreateInstance(objectType, true);
            }
            catch (TargetInvocationException ex)
            {
                var inner = ex.InnerException ?? ex;
                throw new DataPortalException(string.Format("Creating {0} failed ({1})", objectType.FullName, inner.Message), inner, null);
            }
        }

        /// <summary>
        /// Calls the named method with the arguments; the call is wrapped in a TransactionScope when
        /// the method asks for one. A failure is thrown as DataPortalException -> CallMethodException
        /// -> original exception.
        /// </summary>
        private static void Run(string operation, object target, string methodName, object[] args, bool required)
        {
            var method = FindMethod(target.GetType(), methodName, args);
            if (method == null && args.Length > 0 && !required)
                method = FindMethod(target.GetType(), methodName, new object[0]);
            if (method == null)
            {
                if (!required)
                    return;
                throw new DataPortalException(
                    string.Format("{0} failed (method {1}.{2} with parameters ({3}) not implemented)", operation, target.GetType().FullName, methodName,
                        string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name))),
                    new NotSupportedException(string.Format("{0}.{1} not implemented", target.GetType().FullName, methodName)), target);
            }
            var callArgs = method.GetParameters().Length == 0 ? null : BuildArguments(method, args);
            // No DataPortal_OnDataPortalInvoke, DataPortal_OnDataPortalInvokeComplete or
            // DataPortal_OnDataPortalException hook is called around the method. CSLA's data
            // portal calls them on the target before the call, after it and on failure, and calls
            // the Child_ variants for child operations.
            try
            {
                var transactional = (TransactionalAttribute)Attribute.GetCustomAttribute(method, typeof(TransactionalAttribute), true);
                // Every transaction type other than Manual gets a TransactionScope here,
                // EnterpriseServices included. CSLA runs EnterpriseServices methods in an
                // Enterprise Services (COM+) transaction instead.
                if (transactional != null && transactional.TransactionType != TransactionalTypes.Manual)
                {
                    using (var scope = new TransactionScope(TransactionScopeOption.Required, GetTransactionOptions(transactional)))
                    {
                        method.Invoke(target, callArgs);
                        scope.Complete();
                    }
                }
                else
                {
                    method.Invoke(target, callArgs);
                }
            }
            catch (Exception ex)
            {
                var inner = ex;
                while (inner is TargetInvocationException && inner.InnerException != null)
                    inner = inner.InnerException;
                var callEx = new CallMethodException(
                    string.Format("{0}.{1} method call failed ({2})", method.DeclaringType.FullName, method.Name, inner.Message), inner);
                throw new DataPortalException(string.Format("{0} failed ({1})", operation, callEx.Message), callEx, target);
            }
        }

        private static TransactionOptions GetTransactionOptions(TransactionalAttribute attribute)
        {
            var options = new TransactionOptions();
            switch (attribute.TransactionIsolationLevel)
            {
                case TransactionIsolationLevel.Serializable:
                    options.IsolationLevel = IsolationLevel.Serializable;
                    break;
                case TransactionIsolationLevel.RepeatableRead:
                    options.IsolationLevel = IsolationLevel.RepeatableRead;
                    break;
                case TransactionIsolationLevel.ReadUncommitted:
                    options.IsolationLevel = IsolationLevel.ReadUncommitted;
                    break;
                default:
                    options.IsolationLevel = IsolationLevel.ReadCommitted;
                    break;
            }
            options.Timeout = attribute.TimeoutInSeconds > 0 ? TimeSpan.FromSeconds(attribute.TimeoutInSeconds) : TransactionManager.DefaultTimeout;
            return options;
        }

        private static object[] BuildArguments(MethodInfo method, object[] args)
        {
            var parameters = method.GetParameters();
            if (parameters.Length == 1 && IsParamArray(parameters[0])
                && !(args.Length == 1 && (args[0] == null || args[0] is object[])))
                return new object[] { args };
            return args;
        }

        private static bool IsParamArray(ParameterInfo parameter)
        {
            return parameter.IsDefined(typeof(ParamArrayAttribute), false);
        }

        /// <summary>
        /// The instance method of the type (or a base type) with that name whose parameters take
        /// the arguments; the closest parameter types win.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            var key = type.AssemblyQualifiedName + "|" + name + "|" + string.Join(",", args.Select(a => a == null ? "null" : a.GetType().AssemblyQualifiedName));
            lock (_methods)
            {
                MethodInfo cached;
                if (_methods.TryGetValue(key, out cached))
                    return cached;
            }
            MethodInfo best = null;
            int bestScore = int.MaxValue;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name != name || method.ContainsGenericParameters)
                        continue;
                    int score = Score(method.GetParameters(), args);
                    if (score < bestScore)
                    {
                        best = method;
                        bestScore = score;
                    }
                }
            }
            lock (_methods)
            {
                _methods[key] = best;
            }
            return best;
        }

        /// <summary>How well the arguments fit the parameters; int.MaxValue when they do not.</summary>
        private static int Score(ParameterInfo[] parameters, object[] args)
        {
            if (parameters.Length == 1 && IsParamArray(parameters[0]))
            {
                var elementType = parameters[0].ParameterType.GetElementType();
                if (args.Length == 1 && args[0] is object[])
                    return 1000;
                int total = 1000;
                foreach (var arg in args)
                {
                    var s = Distance(elementType, arg);
                    if (s == int.MaxValue)
                        return int.MaxValue;
                    total += s;
                }
                return total;
            }
            if (parameters.Length != args.Length)
                return int.MaxValue;
            int sum = 0;
            for (int i = 0; i < args.Length; i++)
            {
                var s = Distance(parameters[i].ParameterType, args[i]);
                if (s == int.MaxValue)
                    return int.MaxValue;
                sum += s;
            }
            return sum;
        }

        private static int Distance(Type parameterType, object arg)
        {
            if (arg == null)
                return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null ? 50 : int.MaxValue;
            var argType = arg.GetType();
            if (parameterType == argType)
                return 0;
            if (Nullable.GetUnderlyingType(parameterType) == argType)
                return 1;
            if (!parameterType.IsAssignableFrom(argType))
                return int.MaxValue;
            if (parameterType.IsInterface)
                return 20;
            if (parameterType == typeof(object))
                return 100;
            int distance = 0;
            for (var t = argType; t != null && t != parameterType; t = t.BaseType)
                distance++;
            return distance;
        }

        #endregion
    }
}
