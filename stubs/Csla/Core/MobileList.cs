// Stands in for CSLA .NET (Csla.Core.MobileList<T>): written from the project's calls.
using System;
using System.Collections.Generic;

namespace Csla.Core
{
    /// <summary>A serializable list.</summary>
    [Serializable]
    public class MobileList<T> : List<T>
    {
        public MobileList() { }

        public MobileList(int capacity) : base(capacity) { }

        public MobileList(IEnumerable<T> collection) : base(collection) { }
    }
}
