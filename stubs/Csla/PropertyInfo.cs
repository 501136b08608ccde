// Stands in for CSLA .NET (Csla.PropertyInfo<T>, RelationshipTypes): written from the project's calls.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Csla.Core;

namespace Csla
{
    /// <summary>How a registered property relates to its owner.</summary>
    [Flags]
    public enum RelationshipTypes
    {
        None = 0,
        Child = 1,
        LazyLoad = 2,
        PrivateField = 4
    }

    /// <summary>Metadata of one registered property of a business object.</summary>
    [Serializable]
    public class PropertyInfo<T> : IPropertyInfo
    {
        private readonly string _friendlyName;
        private readonly T _defaultValue;
        private readonly bool _hasDefault;

        public PropertyInfo(string name) : this(name, null) { }

        public PropertyInfo(string name, string friendlyName) : this(name, friendlyName, RelationshipTypes.None) { }

        public PropertyInfo(string name, string friendlyName, RelationshipTypes relationship)
        {
            Name = name;
            _friendlyName = friendlyName;
            RelationshipType = relationship;
            _defaultValue = typeof(T) == typeof(string) ? (T)(object)string.Empty : default(T);
        }

        public PropertyInfo(string name, string friendlyName, T defaultValue)
            : this(name, friendlyName, defaultValue, RelationshipTypes.None) { }

        public PropertyInfo(string name, string friendlyName, T defaultValue, RelationshipTypes relationship)
            : this(name, friendlyName, relationship)
        {
            _defaultValue = defaultValue;
            _hasDefault = true;
        }

        public string Name { get; private set; }

        public string FriendlyName
        {
            get { return string.IsNullOrEmpty(_friendlyName) ? Name : _friendlyName; }
        }

        public Type Type { get { return typeof(T); } }

        public T DefaultValue { get { return _defaultValue; } }

        object IPropertyInfo.DefaultValue { get { return _defaultValue; } }

        public RelationshipTypes RelationshipType { get; private set; }

        public int Index { get; set; }

        public IFieldData NewFieldData(string name)
        {
            return new Core.FieldManager.FieldData<T>(name);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}

namespace Csla.Core
{
    /// <summary>Registers properties per owning type and answers which ones a type has.</summary>
    public static class PropertyInfoManager
    {
        private static readonly Dictionary<Type, List<IPropertyInfo>> _byType = new Dictionary<Type, List<IPropertyInfo>>();

        public static P RegisterProperty<P>(Type objectType, P info) where P : IPropertyInfo
        {
            lock (_byType)
            {
                List<IPropertyInfo> list;
                if (!_byType.TryGetValue(objectType, out list))
                {
                    list = new List<IPropertyInfo>();
                    _byType.Add(objectType, list);
                }
                // A name already registered for the type is skipped without error, and the passed
                // info is still returned. CSLA instead throws InvalidOperationException on a
                // duplicate registration.
                if (!list.Exists(existing => existing.Name == info.Name))
                    list.Add(info);
            }
            return info;
        }

        /// <summary>Properties of the type and its base types, base types first.</summary>
        public static List<IPropertyInfo> GetRegisteredProperties(Type objectType)
        {
            var chain = new List<Type>();
            for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                chain.Insert(0, t);
            // make sure every static initializer in the chain has run
            foreach (var t in chain)
            {
                if (!t.ContainsGenericParameters)
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            }
            var result = new List<IPropertyInfo>();
            lock (_byType)
            {
                foreach (var t in chain)
                {
                    List<IPropertyInfo> list;
                    if (_byType.TryGetValue(t, out list))
                        result.AddRange(list);
                }
            }
            for (int i = 0; i < result.Count; i++)
                result[i].Index = i;
            return result;
        }

        /// <summary>Name of the property a lambda such as c =&gt; c.Name points at.</summary>
        public static string GetPropertyName(LambdaExpression expression)
        {
            Expression body = expression.Body;
            if (body is UnaryExpression)
                body = ((UnaryExpression)body).Operand;
            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must select a property.");
            return member.Member.Name;
        }
    }
}
