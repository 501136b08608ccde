// Stands in for CSLA .NET: namespaces that the project's files import with `using` but from
// which they call nothing. Each holds only an internal marker so the namespace exists.

namespace Csla.Validation
{
    /// <summary>Older rules namespace; the project's files import it but use Csla.Rules.</summary>
    internal static class NamespaceMarker { }
}

namespace Csla.DataPortalClient
{
    /// <summary>Client side of the data portal; here the portal always runs in process.</summary>
    internal static class NamespaceMarker { }
}

namespace Csla.Silverlight
{
    internal static class NamespaceMarker { }
}

namespace Csla.Equivalence
{
    internal static class NamespaceMarker { }
}

namespace Csla.Properties
{
    internal static class NamespaceMarker { }
}

namespace Csla.Configuration
{
    internal static class NamespaceMarker { }
}

namespace Csla.Serialization.Mobile
{
    internal static class NamespaceMarker { }
}

namespace Csla.Server
{
    internal static class NamespaceMarker { }
}

namespace Csla.Serialization
{
    internal static class NamespaceMarker { }
}
