// Stands in for CSLA .NET (data portal and undo attributes): written from the project's calls.
using System;

namespace Csla
{
    /// <summary>How a data portal method is wrapped in a transaction.</summary>
    public enum TransactionalTypes
    {
        EnterpriseServices,
        TransactionScope,
        Manual
    }

    public enum TransactionIsolationLevel
    {
        Unspecified,
        Default = Unspecified,
        Serializable,
        RepeatableRead,
        ReadCommitted,
        ReadUncommitted
    }

    /// <summary>Runs the marked data portal method inside a transaction.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class TransactionalAttribute : Attribute
    {
        public TransactionalAttribute() : this(TransactionalTypes.EnterpriseServices) { }

        public TransactionalAttribute(TransactionalTypes transactionType)
            : this(transactionType, TransactionIsolationLevel.Unspecified) { }

        public TransactionalAttribute(TransactionalTypes transactionType, TransactionIsolationLevel transactionIsolationLevel)
        {
            TransactionType = transactionType;
            TransactionIsolationLevel = transactionIsolationLevel;
            TimeoutInSeconds = 0;
        }

        public TransactionalAttribute(TransactionalTypes transactionType, TransactionIsolationLevel transactionIsolationLevel, int timeoutInSeconds)
            : this(transactionType, transactionIsolationLevel)
        {
            TimeoutInSeconds = timeoutInSeconds;
        }

        public TransactionalTypes TransactionType { get; private set; }

        public TransactionIsolationLevel TransactionIsolationLevel { get; private set; }

        public int TimeoutInSeconds { get; private set; }

        public TransactionIsolationLevel ConflictResolution
        {
            get { return TransactionIsolationLevel; }
            set { TransactionIsolationLevel = value; }
        }

        public int Timeout
        {
            get { return TimeoutInSeconds; }
            set { TimeoutInSeconds = value; }
        }
    }

    /// <summary>The marked data portal method always runs in the caller's process.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RunLocalAttribute : Attribute { }

    /// <summary>The marked field is left out of undo snapshots.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotUndoableAttribute : Attribute { }
}

namespace Csla
{
    /// <summary>Marks the constructor a serializer uses to build an empty object.</summary>
    [System.AttributeUsage(System.AttributeTargets.Constructor)]
    public sealed class CslaSerializationConstructorAttribute : System.Attribute { }
}
