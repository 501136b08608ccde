// Stands in for CSLA .NET (Csla.Security.CslaPrincipal): written from the project's calls.
using System;
using System.Security.Principal;

namespace Csla.Security
{
    /// <summary>Principal wrapping an identity; role checks are left to the subclass.</summary>
    [Serializable]
    public class CslaPrincipal : IPrincipal
    {
        private readonly IIdentity _identity;

        public CslaPrincipal(IIdentity identity)
        {
            _identity = identity;
        }

        public virtual IIdentity Identity { get { return _identity; } }

        public virtual bool IsInRole(string role)
        {
            return false;
        }
    }
}
