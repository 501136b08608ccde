/*
 * Represents one logged web service error as a CSLA editable object holding vendor, web service,
 * error code, user, date and message values. Each factory method checks a permission method, and
 * each of those returns true, before going through the CSLA data portal. NewTransactionErrorLog
 * validates defaults locally, Get reads one row through the TransactionErrorLogGet procedure, and
 * Save sends new objects to DataPortal_Insert. Every load and insert ends by storing a checksum of
 * the field values in Crc32, which CheckConcurrency compares against a fresh read of the same row.
 * A nested command deletes logs in bulk by vendor and date range.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Services;

namespace FASTER.Business.Services
{
    [Serializable]
    public class TransactionErrorLog : BusinessBase<TransactionErrorLog>
    {
        #region Business Methods (not requiring a security role)
        /// <summary>
        /// Registered CSLA property metadata; the values live in the field manager, which is what
        /// Function.GetChecksum is given when Crc32 is computed.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionErrorLogIDProperty = RegisterProperty<int>(c => c.TransactionErrorLogID);
        private static readonly PropertyInfo<int> WebServiceIDProperty = RegisterProperty<int>(c => c.WebServiceID);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<int> ErrorCodeProperty = RegisterProperty<int>(c => c.ErrorCode);
        private static readonly PropertyInfo<int> CreatedByUserIDProperty = RegisterProperty<int>(c => c.CreatedByUserID);
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);
        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA undo snapshots, so cancelling edits never
        /// rolls back the value stored at the last fetch or insert.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// Read-only: the ID changes only through LoadProperty in Fetch, so a new object keeps the
        /// int default of 0.
        /// </summary>
        public int TransactionErrorLogID
        {
            get { return GetProperty(TransactionErrorLogIDProperty); }
        }

        public int WebServiceID
        {
            get { return GetProperty(WebServiceIDProperty); }
            set { SetProperty(WebServiceIDProperty, value); }
        }

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        public int ErrorCode
        {
            get { return GetProperty(ErrorCodeProperty); }
            set { SetProperty(ErrorCodeProperty, value); }
        }

        public int CreatedByUserID
        {
            get { return GetProperty(CreatedByUserIDProperty); }
            set { SetProperty(CreatedByUserIDProperty, value); }
        }

        /// <summary>
        /// The getter returns the stored value through ToLocalTime and the setter stores
        /// value.ToUtc(); Fetch and SetParameters use LoadProperty and ReadProperty, so they skip
        /// both conversions and pass the stored value to and from the database unchanged.
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty).ToLocalTime(); }
            set { SetProperty(TransactionDateProperty, value.ToUtc()); }
        }

        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
            set { SetProperty(ErrorMessageProperty, value); }
        }

        /// <summary>
        /// No setter; Crc32 is set only by LoadProperty after a fetch or an insert.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so instances come only from the factory methods, the data portal or the reader
        /// constructor.
        /// </summary>
        private TransactionErrorLog()
        {
        }
        /// <summary>
        /// Loads a <see cref="TransactionErrorLog"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        internal TransactionErrorLog(NullableDataReader rdr)
        {
            // MarkOld flags the object as existing and unchanged, so CSLA treats it as an update
            // rather than an insert on Save; CheckConcurrency builds its comparison copy through
            // this constructor.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested <see cref="TransactionErrorLog"/>.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true for every caller, so the SecurityException branches in Get and Save
            // that depend on it are never reached as written.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can add the requested <see cref="TransactionErrorLog"/>.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }


        /// <summary>
        /// Retrieves a new <see cref="TransactionErrorLog"/> object.
        /// </summary>
        public static TransactionErrorLog NewTransactionErrorLog()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TransactionErrorLog"));
            }
            // DataPortal.Create runs DataPortal_Create, which is marked RunLocal, so the object is
            // built on the client and its rules are checked against default values.
            return DataPortal.Create<TransactionErrorLog>();
        }

        /// <summary>
        /// Determines whether the current user can remove the requested <see cref="TransactionErrorLog"/>.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Retrieves a <see cref="TransactionErrorLog"/> object based on the passed parameter.
        /// </summary>
        public static TransactionErrorLog Get(int transactionErrorLogID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionErrorLog"));
            }
            // The int ID is the criteria CSLA matches to DataPortal_Fetch(int); if no row comes
            // back, that method throws DataPortalException.
            return DataPortal.Fetch<TransactionErrorLog>(transactionErrorLogID);
        }

        /// <summary>
        /// Saves the <see cref="TransactionErrorLog"/> object to the database.
        /// </summary>
        public new TransactionErrorLog Save()
        {
            // Delete and add permissions are checked before handing off to CSLA; an object that is
            // both new and deleted goes through both checks.
            if (IsDeleted)
            {
                if (!CanDeleteObject())
                {
                    throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TransactionErrorLog"));
                }
            }
            if (IsNew)
            {
                if (!CanAddObject())
                {
                    throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TransactionErrorLog"));
                }
            }

            // base.Save returns the object the data portal hands back, which can be a different
            // instance, so callers should keep the returned reference.
            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // if we're not loading from the db we need to check
            // the object's validity based upon the default values
            CheckObjectRules();
        }

        /// <summary>
        /// The existence check and the insert run under one TransactionScope, so both complete or
        /// fail together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Queries for a row with the current TransactionErrorLogID before inserting; on a
                // new object this is the default 0, because nothing loads the ID before this
                // point.
                CheckInsert(ReadProperty(TransactionErrorLogIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.TransactionErrorLogInsert"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TransactionErrorLogNew, this);

                    // The checksum is recomputed from the values just written, so Crc32 reflects
                    // what this object sent to the database.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sends raw stored values through ReadProperty, bypassing the TransactionDate getter's
        /// local-time conversion; the ID is not among the parameters.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_WebServiceID", ReadProperty(WebServiceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ErrorCode", ReadProperty(ErrorCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedByUserID", ReadProperty(CreatedByUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ErrorMessage", ReadProperty(ErrorMessageProperty)));
        }
        /// <summary>
        /// CSLA calls this by reflection for Get(int). NumberOfRecord is an InputOutput Int32 of
        /// size 4 that starts at 0, and its returned value is not read here. Only the first row is
        /// loaded, and an empty result throws DataPortalException with TransactionErrorLogInfoGet.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            int numberOfRecord = 0;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.TransactionErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionErrorLogID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecord", System.Data.DbType.Int32,
                                                                                System.Data.ParameterDirection.InputOutput,
                                                                                4, numberOfRecord));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TransactionErrorLogInfoGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// LoadProperty fills the fields without running rules or marking the object dirty, and the
        /// checksum is taken only after every column has been read, so it covers the complete
        /// loaded row.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TransactionErrorLogIDProperty, dr.GetInt32("TransactionErrorLogID"));
            LoadProperty(WebServiceIDProperty, dr.GetInt32("WebServiceID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(ErrorCodeProperty, dr.GetInt32("ErrorCode"));
            LoadProperty(CreatedByUserIDProperty, dr.GetInt32("CreatedByUserID"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
            // The column is read as "ErrorMessage", like the other plain column names.
            LoadProperty(ErrorMessageProperty, dr.GetNullableString("ErrorMessage"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Re-reads the row by ID into a separate object and compares its Crc32 with this object's
        /// stored Crc32. No row throws EntityNotExist, and a different checksum throws
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int transactionErrorLogID)
        {
            int numberOfRecord = 0;
            TransactionErrorLog dbData = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.TransactionErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionErrorLogID", transactionErrorLogID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecord", System.Data.DbType.Int32,
                                                                                System.Data.ParameterDirection.InputOutput,
                                                                                4, numberOfRecord));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            dbData = new TransactionErrorLog(dr);
                        }
                    }
                }
            }

            // Uses the static object.Equals, so a null dbData is detected without calling a method
            // on it.
            if (Equals(dbData, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TransactionErrorLog"), this);

            // The stored Crc32 from load time is compared, not one recomputed from current values,
            // so this object's own unsaved edits do not trip the concurrency exception.
            if (ReadProperty(Crc32Property).Equals(dbData.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TransactionErrorLog"), this);
        }

        private void CheckInsert(int transactionErrorLogID)
        {
            int numberOfRecord = 0;
            bool isExisting = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.TransactionErrorLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionErrorLogID", transactionErrorLogID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfRecord", System.Data.DbType.Int32,
                                                                                System.Data.ParameterDirection.InputOutput,
                                                                                4, numberOfRecord));

                    // ExecuteScalar returns null only when the procedure yields no rows; a row
                    // whose first column is DBNull still counts as existing, because DBNull.Value
                    // is not null.
                    isExisting = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExisting)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
        #region Connectivity
        /// <summary>
        /// Serializable CSLA command that carries the three filters through the data portal;
        /// DataPortal_Execute sets the result flag, which is read after execution.
        /// </summary>
        [Serializable]
        private class TransactionErrorLogDeleteCommand : CommandBase<TransactionErrorLogDeleteCommand>
        {
            private readonly int? _vendorID;
            private readonly DateTime? _datefrom;
            private readonly DateTime? _dateTo;
            private bool _transactionErrorLogDelete;
            public bool TransactionErrorLogDelete
            {
                get { return _transactionErrorLogDelete; }
            }
            public TransactionErrorLogDeleteCommand(int? vendorID, DateTime? dateFrom, DateTime? dateTo)
            {
                _vendorID = vendorID;
                _datefrom = dateFrom;
                _dateTo = dateTo;
                // The flag starts false and changes only when DataPortal_Execute gets a non-null
                // scalar.
                _transactionErrorLogDelete = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.TransactionErrorLogDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateFrom", _datefrom));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateTo", _dateTo));
                        // True when the procedure returns any first-row value (including DBNull)
                        // and false when it returns no rows; it does not report how many rows were
                        // deleted.
                        _transactionErrorLogDelete = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
        }

        /* Factory Methods*/
        public static bool TransactionErrorLogDelete(int? vendorID, DateTime? dateFrom, DateTime? dateTo)
        {
            TransactionErrorLogDeleteCommand command = new TransactionErrorLogDeleteCommand(vendorID, dateFrom, dateTo);
            // The result is read from the command returned by DataPortal.Execute, because the
            // portal can hand back a different instance than the one sent.
            command = DataPortal.Execute(command);
            return command.TransactionErrorLogDelete;
        }

        #endregion
    }
}
