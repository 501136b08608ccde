/*
 * Holds one diagnostic entry as three strings, a category, a name and a value, set once through
 * the internal constructor and exposed read-only.
 */
using System;
using System.Linq.Expressions;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Health
{
    /// <summary>
    /// Diagnostic Info (Read Only Object)
    /// </summary>
    [Serializable()]
    public class DiagnosticInfo : ReadOnlyBase<DiagnosticInfo>
    {
        #region Business Rules

        #endregion

        #region Properties

        /// <summary>
        /// Unlike the fuel classes, these PropertyInfo fields are public. Each property has a
        /// private setter that calls LoadProperty, so only code inside the class can assign it.
        /// </summary>
        public static readonly PropertyInfo<string> CategoryProperty = RegisterProperty<string>(c => c.Category);
        public string Category
        {
            get { return GetProperty(CategoryProperty); }
            private set { LoadProperty(CategoryProperty, value); }
        }

        public static readonly PropertyInfo<string> NameProperty = RegisterProperty<string>(c => c.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            private set { LoadProperty(NameProperty, value); }
        }

        public static readonly PropertyInfo<string> ValueProperty = RegisterProperty<string>(c => c.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            private set { LoadProperty(ValueProperty, value); }
        }

        #endregion

        #region Authorization Rules

        #endregion

        #region Factory Methods

        private DiagnosticInfo()
        { /* require use of factory method */
        }

        /// <summary>
        /// Used by DiagnosticInfoList to build entries from values it gathers itself; no database
        /// is involved.
        /// </summary>
        internal DiagnosticInfo(string category, string name, string value)
        {
            Fetch(category, name, value);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Assigns through the private setters, and null arguments are stored as given.
        /// </summary>
        private void Fetch(string category, string name, string value)
        {
            Category = category;
            Name = name;
            Value = value;
        }

        #endregion
    }
}
