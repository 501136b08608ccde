using System;
using Csla;
using System.Data;
using System.Data.SqlTypes;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class DowntimeStatus : DeadlockRetryBusinessBase<DowntimeStatus>
    {
        private static int _forceInit;

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Business Methods

        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);

        public int WorkOrderStatusID
        {
            get { return GetProperty(WorkOrderStatusIDProperty); }
            set { SetProperty(WorkOrderStatusIDProperty, value); }
        }
        private static readonly PropertyInfo<int> WorkOrderStatusIDProperty = RegisterProperty<int>(c => c.WorkOrderStatusID);

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32 { get { return GetProperty(Crc32Property); } }

        #endregion

        #region Factory Methods

        private DowntimeStatus()
        { _forceInit = 0; }

        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        public static DowntimeStatus NewDowntimeStatus()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "DowntimeStatus"));
            return DataPortal.Create<DowntimeStatus>();
        }

        public DowntimeStatus Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "DowntimeStatus"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "DowntimeStatus"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "DowntimeStatus"));
            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DowntimeStatusInsert"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
                    cm.Parameters.Add(ctx.CreateParameter("@p_WorkOrderStatusID", ReadProperty(WorkOrderStatusIDProperty)));
                    using (BypassPropertyChecks)
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.DowntimeStatusNew, this);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
        }

        #endregion

        #region Additional Commands

        public static void DeleteDocumentDowntimeStatus(int documentID, bool enableDeadlockRetry = true)
        {  
            Csla.DataPortal.Execute(new DeleteDocumentDowntimeStatusCommand(documentID, enableDeadlockRetry)); 
        }

        #endregion "Additional Commands"

        #region Csla Commands
        
        [Serializable]
        private class DeleteDocumentDowntimeStatusCommand : CommandBase<DeleteDocumentDowntimeStatusCommand>
        {
            private readonly int _documentID;
            private readonly bool _enableDeadlockRetry;

            public DeleteDocumentDowntimeStatusCommand(int documentID, bool enableDeadlockRetry) 
            {
                _documentID = documentID;
                _enableDeadlockRetry = enableDeadlockRetry;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                    using (var cm = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.DowntimeStatusDelete"))
                    {
                        cm.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        cm.ExecuteNonQuery(_enableDeadlockRetry);
                    }
            }
        }

        #endregion Csla Commands
    }
}
