// Stands in for CSLA .NET (Csla.DataPortalException, Csla.Reflection.CallMethodException): written from the project's calls.
using System;
using System.Runtime.Serialization;

namespace Csla
{
    /// <summary>
    /// Failure of a data portal call. The portal wraps what a DataPortal_XYZ method threw as
    /// DataPortalException -> CallMethodException -> original exception, and the message of each
    /// layer carries the message of the layer below.
    /// </summary>
    [Serializable]
    public class DataPortalException : Exception
    {
        [NonSerialized]
        private object _businessObject;

        public DataPortalException(string message, object businessObject)
            : base(message)
        {
            _businessObject = businessObject;
        }

        public DataPortalException(string message, Exception ex, object businessObject)
            : base(message, ex)
        {
            _businessObject = businessObject;
        }

        public DataPortalException(string message, Exception ex)
            : base(message, ex) { }

        protected DataPortalException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        /// <summary>The object the failing call worked on.</summary>
        public object BusinessObject { get { return _businessObject; } }

        /// <summary>The original exception below the data portal's wrappers.</summary>
        public Exception BusinessException
        {
            get
            {
                Exception ex = this;
                while (ex.InnerException != null && (ex is DataPortalException || ex is Reflection.CallMethodException || ex is System.Reflection.TargetInvocationException))
                    ex = ex.InnerException;
                return ex;
            }
        }

        public override string StackTrace
        {
            get
            {
                var inner = InnerException;
                return inner == null ? base.StackTrace : inner.StackTrace + Environment.NewLine + base.StackTrace;
            }
        }
    }
}

namespace Csla.Reflection
{
    /// <summary>A DataPortal_XYZ / Child_XYZ method threw.</summary>
    [Serializable]
    public class CallMethodException : Exception
    {
        public CallMethodException(string message, Exception ex) : base(message, ex) { }

        protected CallMethodException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
