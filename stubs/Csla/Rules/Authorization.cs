// Stands in for CSLA .NET (Csla.Rules authorization): written from the project's calls.
using System;

namespace Csla.Rules
{
    /// <summary>What a caller wants to do with a business type.</summary>
    public enum AuthorizationActions
    {
        WriteProperty,
        ReadProperty,
        CreateObject,
        GetObject,
        EditObject,
        DeleteObject,
        ExecuteMethod
    }

    public partial class BusinessRules
    {
        /// <summary>
        /// Whether the current user may perform the action on the type. No type of the project
        /// registers authorization rules, so every action is allowed.
        /// </summary>
        public static bool HasPermission(AuthorizationActions action, Type objectType)
        {
            if (objectType == null)
                throw new ArgumentNullException("objectType");
            return true;
        }
    }
}
