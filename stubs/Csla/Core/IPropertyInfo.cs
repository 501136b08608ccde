// Stands in for CSLA .NET (Csla.Core interfaces): written from the project's calls.
using System;
using System.ComponentModel;

namespace Csla.Core
{
    /// <summary>Metadata of a registered property.</summary>
    public interface IPropertyInfo
    {
        string Name { get; }
        string FriendlyName { get; }
        Type Type { get; }
        object DefaultValue { get; }
        RelationshipTypes RelationshipType { get; }
        int Index { get; set; }
        IFieldData NewFieldData(string name);
    }

    /// <summary>One stored field value.</summary>
    public interface IFieldData
    {
        string Name { get; }
        object Value { get; set; }
        bool IsDirty { get; }
        void MarkClean();
    }

    public interface IFieldData<T> : IFieldData
    {
        new T Value { get; set; }
    }

    /// <summary>Anything the framework tracks state for.</summary>
    public interface ITrackStatus
    {
        bool IsValid { get; }
        bool IsSelfValid { get; }
        bool IsDirty { get; }
        bool IsSelfDirty { get; }
        bool IsDeleted { get; }
        bool IsNew { get; }
        bool IsSavable { get; }
    }

    public interface IBusinessObject { }

    public interface IEditableBusinessObject : IBusinessObject, ITrackStatus
    {
        bool IsChild { get; }
        void DeleteChild();
        void SetParent(IParent parent);
    }

    public interface IEditableCollection : IBusinessObject, ITrackStatus
    {
        void RemoveChild(IEditableBusinessObject child);
        void SetParent(IParent parent);
    }

    public interface IParent
    {
        void ApplyEditChild(IEditableBusinessObject child);
        void RemoveChild(IEditableBusinessObject child);
        IParent Parent { get; }
    }

    public interface IReadOnlyObject : IBusinessObject
    {
        bool CanReadProperty(string propertyName);
    }

    public interface IReadOnlyCollection : IBusinessObject { }

    public interface ICommandObject : IBusinessObject { }

    public interface ISavable
    {
        object Save();
        event EventHandler<SavedEventArgs> Saved;
    }

    public interface IManageProperties
    {
        bool FieldExists(IPropertyInfo property);
        object ReadProperty(IPropertyInfo propertyInfo);
        void LoadProperty(IPropertyInfo propertyInfo, object newValue);
        void LoadPropertyMarkDirty(IPropertyInfo propertyInfo, object newValue);
    }

    /// <summary>
    /// This interface is empty in this stub. The CSLA interface declares the members that copy,
    /// undo and accept an object's edit state.
    /// </summary>
    public interface IUndoableObject { }

    public interface ISupportUndo
    {
        void BeginEdit();
        void CancelEdit();
        void ApplyEdit();
    }

    /// <summary>Raised after an object was saved.</summary>
    public class SavedEventArgs : EventArgs
    {
        public SavedEventArgs(object newObject) : this(newObject, null, null) { }

        public SavedEventArgs(object newObject, Exception error, object userState)
        {
            NewObject = newObject;
            Error = error;
            UserState = userState;
        }

        public object NewObject { get; private set; }
        public Exception Error { get; private set; }
        public object UserState { get; private set; }
    }
}
