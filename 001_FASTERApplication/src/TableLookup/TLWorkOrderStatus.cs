using System;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using Csla.Rules.CommonRules;
using System.Data;
using System.Data.Common;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using System.ComponentModel;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Business object class of TLWorkOrderStatus
    /// </summary>
    /// <remarks>
    /// 1) Latest version of CSLA preffered
    /// 2) Coding Standard Version 1.5
    /// 3) Class name and file name must be the same.
    /// 4) Editable root object.
    /// </remarks>
    [Serializable]
    public class TLWorkOrderStatus : BusinessBase<TLWorkOrderStatus>
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <remarks>
        /// No other constructor should be created to prevent CSLA / ClickOnce issues / initialization problems.
        /// </remarks>
        private TLWorkOrderStatus()
        { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="rdr">A <see cref="NullableDataReader"/> open for reading.</param>
        /// <remarks>
        /// No other constructor should be created to prevent CSLA / ClickOnce issues / initialization problems.
        /// </remarks>
        internal TLWorkOrderStatus(NullableDataReader rdr)
        {
            // Marked old before loading so the object counts as existing and a later save goes to
            // update, not insert.
            MarkOld();
            Fetch(rdr);
        }   
        #endregion Constructors    

        #region Property Declarations

       /// <summary>
        /// Work Order Status ID of the current object.
        /// </summary>
        private static readonly PropertyInfo<Int32> WorkOrderStatusIDProperty = RegisterProperty<Int32>(typeof(TLWorkOrderStatus), new PropertyInfo<Int32>("WorkOrderStatusID","ID"));
        public Int32 WorkOrderStatusID
        {
            get { return GetProperty(WorkOrderStatusIDProperty); }
        }
        /// <summary>
        /// Status of the current object.
        /// </summary>
        public static readonly PropertyInfo<String> StatusProperty = RegisterProperty<String>(typeof(TLWorkOrderStatus), new PropertyInfo<String>("Status","Status"));
        public String Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }
        /// <summary>
        /// Status Description of the current object.
        /// </summary>
        public static readonly PropertyInfo<String> StatusDescProperty = RegisterProperty<String>(typeof(TLWorkOrderStatus), new PropertyInfo<String>("StatusDesc","Status Description"));
        public String StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
            set { SetProperty(StatusDescProperty, value); }
        }
        /// <summary>
        /// Is Obsolete
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLWorkOrderStatus), new PropertyInfo<Boolean>("IsObsolete","Is Obsolete"));
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// Is Email Status
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsEmailStatusProperty = RegisterProperty<Boolean>(typeof(TLWorkOrderStatus), new PropertyInfo<Boolean>("IsEmailStatus","Is Email Status"));
        public Boolean IsEmailStatus
        {
            get { return GetProperty(IsEmailStatusProperty); }
            set { SetProperty(IsEmailStatusProperty, value); }
        }

        /// <summary>
        /// Registered by lambda with no friendly name, unlike the other properties, so its display
        /// name is the property name itself.
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsClearDateOutProperty = RegisterProperty<Boolean>(c => c.IsClearDateOut);
        public Boolean IsClearDateOut
        {
            get { return GetProperty(IsClearDateOutProperty); }
            set { SetProperty(IsClearDateOutProperty, value); }
        }

        /// <summary>
        /// Is Downtime
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsDowntimeProperty = RegisterProperty<Boolean>(typeof(TLWorkOrderStatus), new PropertyInfo<Boolean>("IsDowntime","Is Downtime"));
        public Boolean IsDowntime
        {
            get { return GetProperty(IsDowntimeProperty); }
            set { SetProperty(IsDowntimeProperty, value); }
        }
       /// <summary>
        /// Checksum of the current object.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLWorkOrderStatus), new PropertyInfo<UInt32>("Crc32","Checksum"));
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        /// <summary>
        /// Original Status.
        /// </summary>
        private static readonly PropertyInfo<String> OriginalStatusProperty = RegisterProperty<String>(typeof(TLWorkOrderStatus), new PropertyInfo<String>("OriginalStatus","Original Status"));
        public String OriginalStatus
        {
            get { return GetProperty(OriginalStatusProperty); }
        }
        /// <summary>
        /// Original Status Desc.
        /// </summary>
        private static readonly PropertyInfo<String> OriginalStatusDescProperty = RegisterProperty<String>(typeof(TLWorkOrderStatus), new PropertyInfo<String>("OriginalStatusDesc","Original Status Desc"));
        public String OriginalStatusDesc
        {
            get { return GetProperty(OriginalStatusDescProperty); }
        }
        /// <summary>
        /// Identity is the one-character Status code, not the numeric ID, so two objects with the
        /// same code compare as the same entity.
        /// </summary>
        protected override object GetIdValue()
        {
            return Status;
        }
        #endregion Property Declarations

        #region Business and validation rules
        /// <summary>
        /// Adds the broken rules that apply to this object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Status and description are both required; the uniqueness checks at save time rely on
            // both being present.
            BusinessRules.AddRule(new Required(StatusProperty));
            BusinessRules.AddRule(new Required(StatusDescProperty));

            // Status is a single character at most, for example "A"; a value of "AB" breaks this
            // rule.
            BusinessRules.AddRule(new MaxLength(StatusProperty, 1));
            BusinessRules.AddRule(new MaxLength(StatusDescProperty, 60));

        }
        /// <summary>
        /// Checks if the current object instance can be added.
        /// </summary>
        /// <returns>True if yes else False.</returns>
        public static Boolean CanAddObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current object instance can be obtained.     
        /// </summary>
        /// <returns>True if yes else False.</returns>
        public static Boolean CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current object instance can be deleted.
        /// </summary>
        /// <returns>True if yes else False.</returns>
        public static Boolean CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current object instance can be edited.
        /// </summary>
        /// <returns>True if yes else False.</returns>
        public static Boolean CanEditObject()
        {
            return true;
        }

        #endregion Business and validation rules

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLWorkOrderStatus"/>.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLWorkOrderStatus"/>.</returns>
        public static TLWorkOrderStatus NewTLWorkOrderStatus()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,"TLWorkOrderStatus"));
            return DataPortal.Create<TLWorkOrderStatus>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLWorkOrderStatus"/> object, based on given parameters.
        /// </summary>
        /// <param name="status">The Status.</param>
        /// <returns>A reference to the fetched <see cref="TLWorkOrderStatus"/> object.</returns>
        public static TLWorkOrderStatus Get(string status)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,"TLWorkOrderStatus"));
            return DataPortal.Fetch<TLWorkOrderStatus>(status);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLWorkOrderStatus"/> object, based on given parameters.
        /// </summary>
        /// <param name="workOrderStatusID">The WorkOrder Status ID.</param>
        public static void Delete(int workOrderStatusID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,"TLWorkOrderStatus"));
            DataPortal.Delete<TLWorkOrderStatus>(workOrderStatusID);
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLWorkOrderStatus"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="TLWorkOrderStatus"/> object.</returns>
        public new TLWorkOrderStatus Save()
        {
            // Checks run in order delete, add, edit, so an edit permission failure is reported
            // even for new or deleted objects.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,"TLWorkOrderStatus"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,"TLWorkOrderStatus"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed,"TLWorkOrderStatus"));
            return base.Save();
        }
        #endregion Factory Methods

        #region Data Access
        /// <summary>
        /// Factory method. Creates a new <see cref="TLWorkOrderStatus"/>.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules at once so a new, empty object starts out invalid because its
            // required fields are blank.
            CheckObjectRules();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLWorkOrderStatus"/> with the provided criteria.
        /// </summary>
        /// <param name="criteria">The Status criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    // Fetch is by Status code; no matching row raises an exception instead of
                    // returning an empty object.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Status", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLWorkOrderStatusGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLWorkOrderStatus"/>.
        /// </summary>
        /// <param name="rdr">A NullableDataReader.</param>  
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(WorkOrderStatusIDProperty, rdr.GetInt32("WorkOrderStatusID"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDowntimeProperty, rdr.GetBoolean("IsDowntime"));
            LoadProperty(IsEmailStatusProperty, rdr.GetBoolean("IsEmailStatus"));
            LoadProperty(IsClearDateOutProperty, rdr.GetBoolean("IsClearDateOut"));
            // The loaded values are kept as originals so CheckUpdate can tell which of code and
            // description changed.
            LoadProperty(OriginalStatusProperty, Status);
            LoadProperty(OriginalStatusDescProperty, StatusDesc);
            // The checksum is taken after all fields, originals included, are loaded;
            // CheckConcurrency compares it with a fresh read, so both must load the same fields in
            // the same order.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="TLWorkOrderStatus"/> in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                                // The duplicate check runs before the insert, inside the same
                                // transaction scope.
                                CheckInsert(Status, StatusDesc);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusInsert"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_WorkOrderStatusID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLWorkOrderStatusNew, this);
                    // The new ID comes back through the output parameter and must be read only
                    // after the command has run.
                    LoadProperty(WorkOrderStatusIDProperty, (Int32)cmd.Parameters["@p_WorkOrderStatusID"].Value);
                    // The checksum is recomputed after the save so that the next update compares
                    // against the values just written.
                    LoadProperty(OriginalStatusProperty, Status);
                    LoadProperty(OriginalStatusDescProperty, StatusDesc);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates the <see cref="TLWorkOrderStatus"/> in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the duplicate check, so a stale object fails with
                // a concurrency error even when its new values would also clash.
                CheckConcurrency(ReadProperty(WorkOrderStatusIDProperty));
                 CheckUpdate(Status, StatusDesc);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusUpdate"))
                {
                    SetValues(ctx, cmd);
                    // The ID is added after the shared values because update alone needs it;
                    // insert gets it as an output parameter instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderStatusID", ReadProperty(WorkOrderStatusIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLWorkOrderStatusUpdate, this);
                    LoadProperty(OriginalStatusProperty, Status);
                    LoadProperty(OriginalStatusDescProperty, StatusDesc);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
       /// <summary>
        /// Sets the given value for the mentioned parameters.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Status", ReadProperty(StatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", ReadProperty(StatusDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDowntime", ReadProperty(IsDowntimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsEmailStatus", ReadProperty(IsEmailStatusProperty)));		
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsClearDateOut", ReadProperty(IsClearDateOutProperty)));
        }

        /// <summary>
        /// Deletes the <see cref="TLWorkOrderStatus"/> from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Only a loaded object holds a checksum to compare; the static Delete does not.
            CheckConcurrency(ReadProperty(WorkOrderStatusIDProperty));
            DataPortal_Delete(ReadProperty(WorkOrderStatusIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="TLWorkOrderStatus"/> from the database with the provided criteria.
        /// </summary>
        /// <param name="workOrderStatusID">Work Order Status ID of the current object.</param>
		[Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 workOrderStatusID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusDelete"))
                {
                   
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WorkOrderStatusID", workOrderStatusID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLWorkOrderStatusDelete, this);
                }

            }
        }
        /// <summary>
        /// Checks if there has been an insert conflict for the <see cref="TLWorkOrderStatus"/>.
        /// </summary>
        /// <param name="status">Status of the current object.</param>
        /// <param name="statusDesc">Status Desc of the current object.</param>
        private void CheckInsert(String status, String statusDesc)
        {
            var status_FoundRows = false;
            var statusDesc_FoundRows = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Status", status));
                    // A non-null scalar means some row already has this Status code.
                    status_FoundRows = Equals(cmd.ExecuteScalar(), null).Equals(false);

                    if (status_FoundRows.Equals(false))
                    {
                       // Only searched when the code is free; the code parameter is nulled so the
                       // same get procedure then matches by description alone.
                       cmd.Parameters.Add(mgr.CreateParameter("@p_StatusDesc", statusDesc));
                        cmd.Parameters["@p_Status"].Value = null;
                        statusDesc_FoundRows = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
            // One error covers both clashes, so the caller cannot tell whether the code or the
            // description was taken.
            if (status_FoundRows || statusDesc_FoundRows)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        /// <summary>
        /// Checks if there has been an update conflict for the <see cref="TLWorkOrderStatus"/>.
        /// </summary>
        /// <param name="status">Status of the current object.</param>
        /// <param name="statusDesc">Status Desc of the current object.</param>
        private void CheckUpdate(String status, String statusDesc)
        {
            var status_FoundRows = false;
            var statusDesc_FoundRows = false;

            // Comparing with the originals means an unchanged value is never checked against
            // itself, since it would always find its own row.
            var changeState = Function.GetChangeState(ReadProperty(OriginalStatusProperty),status, ReadProperty(OriginalStatusDescProperty),statusDesc);
            // Nothing changed in either field, so no duplicate query is run at all.
            if (changeState.Equals(ChangeState.NoChange))
                return;


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    // Only the changed field is searched, so an unchanged field that already
                    // matches its own row cannot raise a false clash.
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_Status", status));
                        status_FoundRows = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_StatusDesc", statusDesc));
                        statusDesc_FoundRows = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        // Both fields changed: check the code first, and the description only if
                        // the code is free, as on insert.
                        cmd.Parameters.Add(mgr.CreateParameter("@p_Status", status));
                        status_FoundRows = Equals(cmd.ExecuteScalar(), null).Equals(false);

                        if (status_FoundRows.Equals(false))
                        {
                            cmd.Parameters.Add(mgr.CreateParameter("@p_StatusDesc", statusDesc));
                            cmd.Parameters["@p_Status"].Value = null;
                            statusDesc_FoundRows = Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }
            if (status_FoundRows || statusDesc_FoundRows)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        /// <summary>
        /// Checks the update concurrency with the current CRC32 value.
        /// </summary>
        /// <param name="workOrderStatusID">The WorkOrder Status ID of the current object.</param>
        private void CheckConcurrency(Int32 workOrderStatusID)
        {
            TLWorkOrderStatus localTLWorkOrderStatus = null;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLWorkOrderStatusGet"))
                {
                    // Re-reads by ID rather than by Status, since the code may have been edited in
                    // memory.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_WorkOrderStatusID", workOrderStatusID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The reader constructor runs the same Fetch, so its checksum is built
                            // exactly like this object's.
                            localTLWorkOrderStatus = new TLWorkOrderStatus(dr);
                        }
                    }
                }
            }
            // A missing row means it was deleted elsewhere, reported apart from a checksum
            // mismatch.
            if (Equals(localTLWorkOrderStatus, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist,"TLWorkOrderStatus"), this);
            // Any field differing from the database since load changes the checksum and blocks the
            // save.
            if (ReadProperty(Crc32Property).Equals(localTLWorkOrderStatus.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLWorkOrderStatus"), this);
        }

        #endregion Data Access
    }
}
