/*
 * Represents one downtime record of a work order document: its status, a start time, an optional
 * end time and a downtime flag. It fetches, inserts, updates and deletes that record through
 * stored procedures. Times are kept in UTC inside the object and shown in local time through the
 * properties. A Crc32 checksum, taken over the field values at load and after each write, is
 * compared with a fresh copy of the row before update and delete as an optimistic concurrency
 * check. A separate command deletes downtime by document instead of by downtime ID.
 */
using System;
using System.Collections;
using System.Data;
using System.Security;
using System.Runtime.Serialization;
using CommandWrapper = FASTER.Application.Common.CommandWrapper;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class WorkOrderDowntime : DeadlockRetryBusinessBase<WorkOrderDowntime>
    {
        #region Fields, Constants, Enums and Properties
        /// <summary>
        /// Written from the constructor and after deserialization so the runtime runs the class's
        /// static initializers, including the property registrations below, before the instance is
        /// used.
        /// </summary>
        private static int _forceInit;

        [Serializable]
        private class Criteria
        {
            private readonly int _documentID;
            private readonly DateTime? _endDate;
            public int DocumentID { get => _documentID; }
            public DateTime? EndDate { get => _endDate; }

            public Criteria(int documentID, DateTime? endDate)
            {
                _documentID = documentID;
                _endDate = Function.ToUtc(endDate);
            }
        }

        private static readonly PropertyInfo<int> WorkOrderDowntimeIDProperty = RegisterProperty<int>(c => c.WorkOrderDowntimeID);
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        private static readonly PropertyInfo<int> WorkOrderStatusIDProperty = RegisterProperty<int>(c => c.WorkOrderStatusID);
        private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(c => c.StartDateTime);
        private static readonly PropertyInfo<DateTime?> EndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EndDateTime);
        private static readonly PropertyInfo<bool> IsDowntimeProperty = RegisterProperty<bool>(c => c.IsDowntime);
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public int WorkOrderDowntimeID { get => GetProperty(WorkOrderDowntimeIDProperty); }
        public int DocumentID { get => GetProperty(DocumentIDProperty); set => SetProperty(DocumentIDProperty, value); }
        public int WorkOrderStatusID { get => GetProperty(WorkOrderStatusIDProperty); set => SetProperty(WorkOrderStatusIDProperty, value); }
        /// <summary>
        /// Setters store UTC via Function.ToUtc and getters convert to local time, so ReadProperty,
        /// as used in SetParameters, yields the UTC value sent to the database.
        /// </summary>
        public DateTime StartDateTime { get => Function.ToLocalTime(GetProperty(StartDateTimeProperty)); set => SetProperty(StartDateTimeProperty, Function.ToUtc(value)); }
        public DateTime? EndDateTime { get => Function.ToLocalTime(GetProperty(EndDateTimeProperty)); set => SetProperty(EndDateTimeProperty, Function.ToUtc(value)); }
        public bool IsDowntime { get => GetProperty(IsDowntimeProperty); set => SetProperty(IsDowntimeProperty, value); }
        public uint Crc32 { get => GetProperty(Crc32Property); }
        #endregion

        #region Validation rules
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Both IDs must be at least 1, so a new object with the default 0 is invalid until a
            // document and a status are assigned.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(DocumentIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(WorkOrderStatusIDProperty, 1));
        }
        #endregion

        #region Factory Methods

        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #region Initialization
        private WorkOrderDowntime()
        {
            _forceInit = 0;

        }
        internal WorkOrderDowntime(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion
        #region Permissions
        /// <summary>
        /// Every permission check here returns true, so the security checks in the factory methods
        /// and Save never throw.
        /// </summary>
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
        #endregion
        #region Factory Methods

        public static WorkOrderDowntime NewWorkOrderDowntime()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WorkOrderDowntime"));

            return DataPortal.Create<WorkOrderDowntime>();
        }

        public static WorkOrderDowntime Get(int workOrderDowntimeID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderDowntime"));

            return DataPortal.Fetch<WorkOrderDowntime>(workOrderDowntimeID);
        }

        /// <summary>
        /// Fetches by document through the Criteria overload of DataPortal_Fetch, which loads the
        /// document's active downtime row.
        /// </summary>
        public static WorkOrderDowntime Get(int documentID, DateTime? endDate)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderDowntime"));

            return DataPortal.Fetch<WorkOrderDowntime>(new Criteria(documentID, endDate));
        }

        /// <summary>
        /// Edit rights are checked on every save, after the delete and add checks.
        /// </summary>
        public WorkOrderDowntime Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WorkOrderDowntime"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WorkOrderDowntime"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "WorkOrderDowntime"));

            return base.Save();
        }

        /// <summary>
        /// [RunLocal] keeps creation on the calling side with no database call. CheckObjectRules
        /// then runs before the object is returned.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        #endregion
        #region Data Access
        /// <summary>
        /// Loads by downtime ID from the first row returned. An empty result throws a
        /// DataPortalException with the WorkOrderDowntimeGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderDowntimeID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }

                        throw new DataPortalException(ExceptionResources.WorkOrderDowntimeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Uses Maint.WorkOrderDowntimeGetActive with the document ID and loads the first row. As
        /// with the ID fetch, no row throws the WorkOrderDowntimeGet error.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeGetActive"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.WorkOrderDowntimeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads each column into its property with LoadProperty, which skips rules and change
        /// tracking, then takes the checksum over the loaded fields. That checksum is the baseline
        /// the later concurrency check compares with.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(WorkOrderDowntimeIDProperty, rdr.GetInt32("WorkOrderDowntimeID"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(WorkOrderStatusIDProperty, rdr.GetInt32("WorkOrderStatusID"));
            LoadProperty(StartDateTimeProperty, rdr.GetDateTime("StartDateTime"));
            // EndDateTime is read as nullable, so a database null stays null rather than failing.
            LoadProperty(EndDateTimeProperty, rdr.GetNullableDateTime("EndDateTime"));
            LoadProperty(IsDowntimeProperty, rdr.GetBoolean("IsDowntime"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeInsert"))
                {
                    // The new row's ID comes back through this output parameter and is loaded
                    // after the command runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_WorkOrderDowntimeID", DbType.Int32));

                    // The status ID is added here rather than in SetParameters, so insert and
                    // update each add it themselves alongside the shared parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderStatusID", ReadProperty(WorkOrderStatusIDProperty)));
                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.WorkOrderDowntimeNew, this);
                    }

                    LoadProperty(WorkOrderDowntimeIDProperty, (int)cmd.Parameters["@p_WorkOrderDowntimeID"].Value);
                    // Recomputing the checksum after the insert, with the new ID loaded, keeps a
                    // later update or delete from failing its concurrency check against the fresh
                    // row.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartDateTime", ReadProperty(StartDateTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EndDateTime", ReadProperty(EndDateTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDowntime", ReadProperty(IsDowntimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("WorkOrderDowntime DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs first. It throws when the row is gone or its checksum
                // no longer matches, so the update never overwrites another change.
                CheckConcurrency(ReadProperty(WorkOrderDowntimeIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderDowntimeID", ReadProperty(WorkOrderDowntimeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderStatusID", ReadProperty(WorkOrderStatusIDProperty)));

                    SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.WorkOrderDowntimeUpdate, this);
                    }

                    // The checksum is refreshed from the saved values so the next save compares
                    // against the row as it now stands.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("WorkOrderDowntime DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(WorkOrderDowntimeIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // The foreign key lookup uses the name WorkOrderDowntimeID. Any count above zero
                // stops the delete before the stored procedure runs.
                if (ForeignKeyInfoList.GetForeignKeyCount(nameof(WorkOrderDowntimeID), ReadProperty(WorkOrderDowntimeIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderDowntimeID", criteria));
                    // Unlike the document-wide command, this delete keys on the downtime ID, and
                    // the user name goes with it as @p_ContextInfo.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.WorkOrderDowntimeDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the row again through a temporary object, whose constructor computes its checksum
        /// from the database values, and compares that with the checksum this object holds. For
        /// example, if another save changed StartDateTime after this object was loaded, the two
        /// checksums differ and a ConcurrencyException message is raised. If no row is found,
        /// EntityNotExist is raised instead.
        /// </summary>
        private void CheckConcurrency(int workOrderDowntimeID)
        {
            WorkOrderDowntime tmp = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderDowntimeID", workOrderDowntimeID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            tmp = new WorkOrderDowntime(rdr);
                    }
                }
            }

            if (tmp == null)
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "WorkOrderDowntime"), this);

            if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "WorkOrderDowntime"), this);
        }
        #endregion
        #endregion
        /// <summary>
        /// Builds a binary string with bit 0 as the leftmost digit and parses it in base 2. For an
        /// eight-bit array of true, false, true, false, false, false, false, false, the string is
        /// 10100000 and the result is 160. Any exception is logged and rethrown unchanged.
        /// </summary>
        private int ConvertToDecimal(BitArray bitArray)
        {
            string str = string.Empty;
            try
            {
                // base char array
                char[] bitChars = new char[8];

                for (int i = 0; i < bitArray.Length; i++) // for each bit...
                {
                    bitChars[i] = bitArray[i] == true ? '1' : '0'; // put a '1' or '0' in each char
                }

                // now make it a string
                str = new string(bitChars);

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                throw;
            }
            return Convert.ToInt32(str, 2);
        }

        [Serializable]
        private class DeleteDocumentDowntimeCommand : CommandBase<DeleteDocumentDowntimeCommand>
        {
            private readonly int _documentID;
            private readonly bool _enableDeadlockRetry;
            public DeleteDocumentDowntimeCommand(int documentID, bool enableDeadlockRetry)
            {
                this._documentID = documentID;
                this._enableDeadlockRetry = enableDeadlockRetry;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", _documentID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                        cmd.ExecuteNonQuery(_enableDeadlockRetry);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the document-wide delete through the data portal, with deadlock retry on unless the
        /// caller passes false. No permission or concurrency check is made here.
        /// </summary>
        public static void DeleteDocumentDowntime(int documentID, bool enableDeadlockRetry = true)
        {
            DataPortal.Execute(new DeleteDocumentDowntimeCommand(documentID, enableDeadlockRetry));
        }
    }
}
