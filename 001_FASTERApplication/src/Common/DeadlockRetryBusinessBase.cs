using System;
using System.Linq.Expressions;
using Csla;
using System.Runtime.Serialization;

namespace FASTER.Application.Common
{
    /// <summary>
    /// A CSLA.NET business object base type that carries a switch for deadlock retry when saving business objects.
    /// </summary>
    /// <typeparam name="T">The business object type to inherit this class.</typeparam>
    [Serializable()]
    public abstract class DeadlockRetryBusinessBase<T> : BusinessBase<T>
        where T : DeadlockRetryBusinessBase<T>
    {
        /// <summary>
        /// Writing this static field from the constructor and from deserialization makes sure the
        /// static initializers run first, so the property registration below happens before any
        /// use.
        /// </summary>
        private static int _forceInit;

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Constructor that manipulates the private static field '_forceInit' to force a call to the static constructor.
        /// </summary>
        protected DeadlockRetryBusinessBase()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Determines whether this Business Object saves using a "Deadlock Victim Retry" policy.
        /// </summary>
        public bool EnableDeadlockRetry
        {
            get { return GetProperty(EnableDeadlockRetryProperty); }
            set { SetProperty(EnableDeadlockRetryProperty, value); }
        }

        /// <summary>
        /// Registers the EnableDeadlockretryProperty with the CSLA framework.
        /// </summary>
        public static readonly PropertyInfo<bool> EnableDeadlockRetryProperty = RegisterProperty<bool>(c => c.EnableDeadlockRetry, "DeadlockRetryCount", true);
    }
}
