// Stands in for CSLA .NET (Csla.Core.ObjectCloner): written from the project's calls.
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Csla
{
    /// <summary>Deep copies an object graph through binary serialization.</summary>
    internal static class ObjectCloner
    {
        public static object Clone(object obj)
        {
            using (var buffer = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(buffer, obj);
                buffer.Position = 0;
                return formatter.Deserialize(buffer);
            }
        }
    }
}
