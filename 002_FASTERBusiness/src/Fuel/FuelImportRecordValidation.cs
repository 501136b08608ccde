/*
 * Loads, inserts, updates and deletes one fuel import record validation rule through stored
 * procedures, with duplicate and concurrency checks. Each load or save copies the operator,
 * starting position, length and value into Original* snapshot properties and stores a checksum of
 * the field values in Crc32. CheckUpdate compares the snapshots with the current values to decide
 * whether the duplicate lookup in CheckInsert must run. CheckConcurrency re-reads the row and
 * compares checksums before an update or delete. SetValues stamps the modifying user and adds the
 * shared parameters, including the @p_ModifiedDate output that each save reads back.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data.SqlTypes;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// A CSLA editable business object; it can be a root saved through the data portal or a child
    /// inside FuelImportRecordValidationList.
    /// </summary>
    [Serializable]
    public class FuelImportRecordValidation : BusinessBase<FuelImportRecordValidation>
    {
        #region Properties

        public int FuelImportRecordValidationID
        {
            get { return GetProperty(FuelImportRecordValidationIDProperty); }
        }

        public int FuelImportOperatorID
        {
            get { return GetProperty(FuelImportOperatorIDProperty); }
            set { SetProperty(FuelImportOperatorIDProperty, value); }
        }

        /// <summary>
        /// Holds the operator as last loaded or saved; CheckUpdate compares it with
        /// FuelImportOperatorID to detect an edit.
        /// </summary>
        public int OriginalFuelImportOperatorID
        {
            get { return GetProperty(OriginalFuelImportOperatorIDProperty); }
            set { SetProperty(OriginalFuelImportOperatorIDProperty, value); }
        }

        public int FuelImportConfigurationID
        {
            get { return GetProperty(FuelImportConfigurationIDProperty); }
            set { SetProperty(FuelImportConfigurationIDProperty, value); }
        }

        public int StartingPosition
        {
            get { return GetProperty(StartingPositionProperty); }
            set { SetProperty(StartingPositionProperty, value); }
        }

        public int OriginalStartingPosition
        {
            get { return GetProperty(OriginalStartingPositionProperty); }
            set { SetProperty(OriginalStartingPositionProperty, value); }
        }

        public int Length
        {
            get { return GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }

        public int OriginalLength
        {
            get { return GetProperty(OriginalLengthProperty); }
            set { SetProperty(OriginalLengthProperty, value); }
        }

        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        public string OriginalValue
        {
            get { return GetProperty(OriginalValueProperty); }
            set { SetProperty(OriginalValueProperty, value); }
        }

        public bool Ignore
        {
            get { return GetProperty(IgnoreProperty); }
            set { SetProperty(IgnoreProperty, value); }
        }

        /// <summary>
        /// The stored value is kept as loaded, and only the getter converts it with
        /// Function.ToLocalTime.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Checksum of the field values, taken after the last fetch or save; CheckConcurrency
        /// compares it with a fresh read of the row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Private so callers must go through the DataPortal factory methods.
        /// </summary>
        private FuelImportRecordValidation() { /* require use of factory method */ }

        /// <summary>
        /// Builds an object straight from an open reader row; CheckConcurrency uses it to read the
        /// database copy of the row.
        /// </summary>
        internal FuelImportRecordValidation(SafeDataReader rdr)
        {
            MarkAsChild();
            // MarkOld marks the object as existing, so saving it runs an update rather than an
            // insert.
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Override methods

        /// <summary>
        /// Supplies the database key as the object's identity value to CSLA.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(FuelImportRecordValidationIDProperty);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a new root through DataPortal_Create, which stamps the creating user.
        /// </summary>
        public static FuelImportRecordValidation NewFuelImportRecordValidation()
        {
            return DataPortal.Create<FuelImportRecordValidation>();
        }

        /// <summary>
        /// Hands the positioned reader to the CSLA child data portal; the list's fetch calls this
        /// once per row.
        /// </summary>
        internal static FuelImportRecordValidation NewFuelImportRecordValidation(SafeDataReader rdr)
        {
            return DataPortal.CreateChild<FuelImportRecordValidation>(rdr);
        }

        /// <summary>
        /// Fetches by key; DataPortal_Fetch throws DataPortalException when no row comes back.
        /// </summary>
        public static FuelImportRecordValidation Get(int FuelImportRecordValidationID)
        {
            return DataPortal.Fetch<FuelImportRecordValidation>(FuelImportRecordValidationID);
        }

        #endregion

        #region DataPortal hooks

        protected override void DataPortal_Create()
        {
            base.DataPortal_Create();

            // The cast requires the current identity to be a ZENNOTIAIdentity; any other identity
            // type throws InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportRecordValidationID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an empty result is reported as a failed get.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.FuelImportRecordValidationGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the duplicate lookup and the insert share one
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationInsert"))
                {
                    // Runs before any parameters are added and throws EntityExist when a matching
                    // rule already exists, so nothing is written.
                    CheckInsert();

                    SetValues(mgr, cmd);

                    // The new key and creation date come back as output parameters from the insert
                    // procedure.
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_FuelImportRecordValidationID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));

                    // Function.CheckRowsAffected receives the affected-row count and
                    // ExceptionResources.FuelImportRecordValidationNew for its error report.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportRecordValidationNew, this);

                    LoadProperty(FuelImportRecordValidationIDProperty, (int)cmd.Parameters["@p_FuelImportRecordValidationID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate was added as an output parameter by SetValues, so it can be
                    // read here as well.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Resets the snapshots to the saved values, so a later CheckUpdate compares
                    // against what is now in the database.
                    LoadProperty(OriginalFuelImportOperatorIDProperty, ReadProperty(FuelImportOperatorIDProperty));
                    LoadProperty(OriginalStartingPositionProperty, ReadProperty(StartingPositionProperty));
                    LoadProperty(OriginalLengthProperty, ReadProperty(LengthProperty));
                    LoadProperty(OriginalValueProperty, ReadProperty(ValueProperty));
                    // Recomputed after every field is loaded, so it matches the checksum a later
                    // re-read computes when the row is unchanged.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("FuelImportRecordValidation DataPortal_Update");

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command is built: a deleted row throws EntityNotExist,
                // and a checksum mismatch throws ConcurrencyException.
                CheckConcurrency(ReadProperty(FuelImportRecordValidationIDProperty));
                // Runs the duplicate lookup only when a matched field has changed, so an unchanged
                // rule does not match itself.
                CheckUpdate();

                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationUpdate"))
                {
                    SetValues(mgr, cmd);
                    // The key is added after the shared parameters from SetValues, to select the
                    // row to update.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportRecordValidationID", ReadProperty(FuelImportRecordValidationIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportRecordValidationUpdate, this);

                    // Only the modified date comes back; the creation fields keep their loaded
                    // values.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalFuelImportOperatorIDProperty, ReadProperty(FuelImportOperatorIDProperty));
                    LoadProperty(OriginalStartingPositionProperty, ReadProperty(StartingPositionProperty));
                    LoadProperty(OriginalLengthProperty, ReadProperty(LengthProperty));
                    LoadProperty(OriginalValueProperty, ReadProperty(ValueProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Maps one reader row to the properties and copies each tracked field into its Original*
        /// snapshot right after loading it.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            LoadProperty(FuelImportRecordValidationIDProperty, dr.GetInt32("FuelImportRecordValidationID"));
            LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(FuelImportOperatorIDProperty, dr.GetInt32("FuelImportOperatorID"));
            LoadProperty(OriginalFuelImportOperatorIDProperty, ReadProperty(FuelImportOperatorIDProperty));
            LoadProperty(StartingPositionProperty, dr.GetInt32("StartingPosition"));
            LoadProperty(OriginalStartingPositionProperty, ReadProperty(StartingPositionProperty));
            LoadProperty(LengthProperty, dr.GetInt32("Length"));
            LoadProperty(OriginalLengthProperty, ReadProperty(LengthProperty));
            LoadProperty(ValueProperty, dr.GetString("Value"));
            LoadProperty(OriginalValueProperty, ReadProperty(ValueProperty));
            LoadProperty(IgnoreProperty, dr.GetBoolean("Ignore"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // Taken last so the checksum covers all loaded fields; CheckConcurrency relies on the
            // same order in its fresh read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Writes through the same update procedure and refreshes the same snapshots and checksum
        /// as DataPortal_Update, within the parent list's save.
        /// </summary>
        private void Child_Update()
        {
            Logger.Info("FuelImportRecordValidation Child_Update");

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationUpdate"))
                {
                    SetValues(mgr, cmd);

                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportRecordValidationID", ReadProperty(FuelImportRecordValidationIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportRecordValidationUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalFuelImportOperatorIDProperty, ReadProperty(FuelImportOperatorIDProperty));
                    LoadProperty(OriginalStartingPositionProperty, ReadProperty(StartingPositionProperty));
                    LoadProperty(OriginalLengthProperty, ReadProperty(LengthProperty));
                    LoadProperty(OriginalValueProperty, ReadProperty(ValueProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the parameters shared by insert and update; callers add the key and creation
        /// parameters themselves.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamps the current user into ModifiedUserID before the parameter is built, so the
            // object holds the same id that is sent.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", ReadProperty(FuelImportConfigurationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportOperatorID", ReadProperty(FuelImportOperatorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartingPosition", ReadProperty(StartingPositionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Length", ReadProperty(LengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Value", ReadProperty(ValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Ignore", ReadProperty(IgnoreProperty)));
            // Output parameter that each caller reads back into ModifiedDate after
            // ExecuteNonQuery.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Passes this object's own key; DataPortal_Delete reads the key from the object's
            // properties.
            DataPortal_Delete(ReadProperty(FuelImportRecordValidationIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int fuelID)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Re-reads and compares the row before deleting, so a row changed by someone else
                // since it was loaded is not removed.
                CheckConcurrency(ReadProperty(FuelImportRecordValidationIDProperty));

                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportRecordValidationID", ReadProperty(FuelImportRecordValidationIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportRecordValidationDelete, this);
                }
            }
        }

        /// <summary>
        /// Re-reads the row by key into a second object, whose reader constructor computes a fresh
        /// checksum through Fetch. A missing row throws EntityNotExist. A checksum that differs
        /// from this object's stored Crc32 throws ConcurrencyException. For example, if another
        /// save changed Value after this object was loaded, the fresh checksum no longer equals the
        /// stored one.
        /// </summary>
        private void CheckConcurrency(int fuelImportRecordValidationID)
        {
            FuelImportRecordValidation obj = null;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_fuelImportRecordValidationID", fuelImportRecordValidationID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            obj = new FuelImportRecordValidation(dr);
                        }
                    }
                }
            }

            // obj stays null when the get returned no row.
            if (object.Equals(obj, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FuelImportRecordValidation"), this);

            else if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FuelImportRecordValidation"), this);
        }

        /// <summary>
        /// Asks the get procedure for a rule with the same configuration, operator and value and
        /// throws EntityExist when it returns anything.
        /// </summary>
        private void CheckInsert()
        {
            bool exists = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationGet"))
                {

                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportConfigurationID", ReadProperty(FuelImportConfigurationIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportOperatorID", ReadProperty(FuelImportOperatorIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Value", ReadProperty(ValueProperty)));

                    // Length and starting position take part in the match only for the
                    // fixed-length starting-position operator; for any other operator, two rules
                    // differing only in position still count as duplicates.
                    if (ReadProperty(FuelImportOperatorIDProperty) == Convert.ToInt32(Operator.fixedLengthStartingPosition))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_Length", ReadProperty(LengthProperty)));
                        cmd.Parameters.Add(mgr.CreateParameter("@p_StartingPosition", ReadProperty(StartingPositionProperty)));
                    }

                    // ExecuteScalar returns null when no row comes back, so any returned value
                    // means a matching rule exists.
                    exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Runs the duplicate check only when value or operator differ from their loaded values, or
        /// starting position or length do for the fixed-length starting-position operator (the
        /// fields CheckInsert matches on). This stops a rule from matching itself as a duplicate.
        /// </summary>
        private void CheckUpdate()
        {
            ChangeState changedValue = Function.GetChangeState(ReadProperty(OriginalValueProperty), ReadProperty(ValueProperty), ReadProperty(OriginalFuelImportOperatorIDProperty), ReadProperty(FuelImportOperatorIDProperty));
            ChangeState changedLength = Function.GetChangeState(ReadProperty(OriginalLengthProperty), ReadProperty(LengthProperty), ReadProperty(OriginalStartingPositionProperty), ReadProperty(StartingPositionProperty));

            // Example: with the fixed-length starting-position operator and StartingPosition moved
            // from 5 to 10 while value and operator are unchanged, the lookup still runs if
            // GetChangeState reports the change; with any other operator the same edit returns
            // here without a lookup.
            if (changedValue.Equals(ChangeState.NoChange) && (changedLength.Equals(ChangeState.NoChange) || ReadProperty(FuelImportOperatorIDProperty) != Convert.ToInt32(Operator.fixedLengthStartingPosition)))
                return;

            else
                CheckInsert();
        }

        #endregion

        #region Properties
        private static readonly PropertyInfo<int> FuelImportRecordValidationIDProperty = RegisterProperty(c => c.FuelImportRecordValidationID);

        private static readonly PropertyInfo<int> FuelImportOperatorIDProperty = RegisterProperty(c => c.FuelImportOperatorID);
        private static readonly PropertyInfo<int> OriginalFuelImportOperatorIDProperty = RegisterProperty(c => c.OriginalFuelImportOperatorID);

        private static readonly PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty(c => c.FuelImportConfigurationID);

        private static readonly PropertyInfo<int> StartingPositionProperty = RegisterProperty(c => c.StartingPosition);
        private static readonly PropertyInfo<int> OriginalStartingPositionProperty = RegisterProperty(c => c.OriginalStartingPosition);

        private static readonly PropertyInfo<int> LengthProperty = RegisterProperty(c => c.Length);
        private static readonly PropertyInfo<int> OriginalLengthProperty = RegisterProperty(c => c.OriginalLength);

        private static readonly PropertyInfo<string> ValueProperty = RegisterProperty(c => c.Value);
        private static readonly PropertyInfo<string> OriginalValueProperty = RegisterProperty(c => c.OriginalValue);

        private static readonly PropertyInfo<bool> IgnoreProperty = RegisterProperty(c => c.Ignore);

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(c => c.CreatedDate);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(c => c.CreatedUserID);

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(c => c.ModifiedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(c => c.ModifiedUserID);

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's undo snapshots, so cancelling an edit does
        /// not roll it back.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(c => c.Crc32);

        #endregion
    }

}
