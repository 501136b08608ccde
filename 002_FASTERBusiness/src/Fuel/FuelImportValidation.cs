/*
 * Represents one row of the faster fuel-import validation table and loads, inserts, updates and
 * deletes it through stored procedures under the CSLA data portal. A row is a configuration and
 * field pair with a from value, a to value, an operator and accepted/obsolete flags. Every load
 * goes through Fetch, which also keeps the loaded from, to and operator values as the Original*
 * properties and stores a checksum of all loaded fields in Crc32. Update and delete first call
 * CheckConcurrency, which reloads the row and compares checksums. Insert, and update when those
 * key values changed, call CheckInsert to reject a matching row. A nested command deletes every
 * validation for a set of fields by loading FuelImportValidationList per field, removing each item
 * and saving the list.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Collections.Generic;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Works as a root object (NewFuelImportValidation, Get, Save) or as a child item of
    /// FuelImportValidationList, whose save reaches the Child_* methods below.
    /// </summary>
    [Serializable]
    public class FuelImportValidation : BusinessBase<FuelImportValidation>
    {
        #region " Declarations "
        /// <summary>
        /// Read-only to callers; set only by Fetch and by the insert's output parameter, and
        /// returned by GetIdValue.
        /// </summary>
        private static PropertyInfo<int> FuelImportValidationIDProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<int>("FuelImportValidationID", "Fuel Import Validation ID"));
        private static PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<int>("FuelImportConfigurationID", "Fuel Import Configuration ID"));
        private static PropertyInfo<int> FieldIDProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<int>("FieldID", "Field ID"));
        private static PropertyInfo<string> ToValueProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<string>("ToValue", "To Value"));
        private static PropertyInfo<string> FromValueProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<string>("FromValue", "From Value"));
        /// <summary>
        /// The Original* values are never sent to the database; Fetch copies them from the loaded
        /// values, and CheckUpdate compares them with the current ones to decide whether the
        /// duplicate check must run.
        /// </summary>
        private static PropertyInfo<string> OriginalToValueProperty = RegisterProperty<string>(c => c.OriginalToValue);
        private static PropertyInfo<string> OriginalFromValueProperty = RegisterProperty<string>(c => c.OriginalFromValue);
        private static PropertyInfo<Boolean> IsAcceptedProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<Boolean>("IsAccepted", "Is Accepted"));
        private static PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<int>("CreatedUserID", "Creatred User ID"));
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));
        private static PropertyInfo<int> FuelImportOperatorIDProperty = RegisterProperty<int>(c => c.FuelImportOperatorID);
        private static PropertyInfo<int> OriginalFuelImportOperatorIDProperty = RegisterProperty<int>(c => c.OriginalFuelImportOperatorID);
        /// <summary>
        /// Loaded from the "OperatorDesc" column and has no setter, so after an operator change it
        /// stays stale until the row is reloaded, which insert and update do at their end.
        /// </summary>
        private static PropertyInfo<string> FuelImportOperatorDescProperty = RegisterProperty<string>(c => c.FuelImportOperatorDesc);
        /// <summary>
        /// Set only at the end of Fetch, so it is the checksum of the values as loaded, not of
        /// later edits; CheckConcurrency compares it with the checksum of a fresh copy of the
        /// stored row.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<UInt32> Crc32Property = RegisterProperty(typeof(FuelImportValidation), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        #endregion

        #region " Properties "
        public Int32 FuelImportValidationID
        {
            get { return GetProperty(FuelImportValidationIDProperty); }
        }
        
        public Int32 FuelImportConfigurationID
        {
            get { return GetProperty(FuelImportConfigurationIDProperty); }
            set { SetProperty(FuelImportConfigurationIDProperty, value); }
        }
        
        public Int32 FieldID
        {
            get { return GetProperty(FieldIDProperty); }
            set { SetProperty(FieldIDProperty, value); }
        }

        public String ToValue
        {
            get { return GetProperty(ToValueProperty); }
            set { SetProperty(ToValueProperty, value); }
        }

        public String FromValue
        {
            get { return GetProperty(FromValueProperty); }
            set { SetProperty(FromValueProperty, value); }
        }
        public String OriginalToValue
        {
            get { return GetProperty(OriginalToValueProperty); }
            set { SetProperty(OriginalToValueProperty, value); }
        }

        public String OriginalFromValue
        {
            get { return GetProperty(OriginalFromValueProperty); }
            set { SetProperty(OriginalFromValueProperty, value); }
        }

        public Boolean IsAccepted
        {
            get { return GetProperty(IsAcceptedProperty); }
            set { SetProperty(IsAcceptedProperty, value); }
        }

        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// The stored value is passed through Function.ToLocalTime on every read; the field itself
        /// keeps the value as loaded.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Filled from the current identity in DataPortal_Create and sent on insert; the reload
        /// after insert replaces it with the stored column.
        /// </summary>
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// SetValues overwrites this with the current user's ID before every insert and update.
        /// </summary>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public Int32 FuelImportOperatorID
        {
            get { return GetProperty(FuelImportOperatorIDProperty); }
            set { SetProperty(FuelImportOperatorIDProperty, value); }
        }
        /// <summary>
        /// Has a setter, so assigning it changes what CheckUpdate treats as the original operator.
        /// </summary>
        public Int32 OriginalFuelImportOperatorID
        {
            get { return GetProperty(OriginalFuelImportOperatorIDProperty); }
            set { SetProperty(OriginalFuelImportOperatorIDProperty, value); }
        }
        public String FuelImportOperatorDesc
        {
            get { return GetProperty(FuelImportOperatorDescProperty); }
        }

        
        //*** Don't remove or rename this property
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region " Constructors "
        /// <summary>
        /// Private so that instances come only from the data portal or the internal constructors.
        /// </summary>
        private FuelImportValidation()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Used by CheckConcurrency to build a throwaway copy from the current reader row; MarkOld
        /// first so the copy counts as an existing, unchanged object, then Fetch computes its own
        /// Crc32.
        /// </summary>
        internal FuelImportValidation(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The isChild argument is not read; the instance is marked as a child whatever value is
        /// passed.
        /// </summary>
        internal FuelImportValidation(NullableDataReader rdr, Boolean isChild)
        {
            MarkOld();
            MarkAsChild();
            Fetch(rdr);
        }

        /// <summary>
        /// The ID is the identity CSLA uses for this object.
        /// </summary>
        protected override System.Object GetIdValue()
        {
            return ReadProperty(FuelImportValidationIDProperty);
        }
        #endregion

        #region " Factory Methods "
        /// <summary>
        /// Each Can* check returns true in every case, so the SecurityException branches in the
        /// factory methods and Save are not taken.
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

        public static FuelImportValidation NewFuelImportValidation()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportValidation"));

            return DataPortal.Create<FuelImportValidation>();
        }

        /// <summary>
        /// Called by FuelImportValidationList for each row it reads; CreateChild passes the same
        /// reader, still positioned on that row, to Child_Create below.
        /// </summary>
        internal static FuelImportValidation NewFuelImportValidation(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<FuelImportValidation>(rdr);
        }

        /// <summary>
        /// MarkOld after the base Child_Create makes the loaded row count as existing and
        /// unchanged; without it a list save would treat it as new and route it to Child_Insert.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Runs DataPortal_Fetch(int), which throws DataPortalException when no row has this ID.
        /// </summary>
        public static FuelImportValidation Get(Int32 fuelImportValidationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportValidation"));

            return DataPortal.Fetch<FuelImportValidation>(fuelImportValidationID);
        }

        /// <summary>
        /// Field ID comes first here and in the Criteria constructor; only the first row the
        /// procedure returns is loaded.
        /// </summary>
        public static FuelImportValidation Get(int fuelImportFieldID, int fuelImportConfigurationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportValidation"));

            return DataPortal.Fetch<FuelImportValidation>(new Criteria(fuelImportFieldID, fuelImportConfigurationID));
        }

        /// <summary>
        /// The data portal runs DataPortal_Delete(int) on a fresh, new instance, which loads the
        /// row first because IsNew is true.
        /// </summary>
        public static void Delete(Int32 fuelImportValidationID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FuelImportValidation"));

            DataPortal.Delete<FuelImportValidation>(fuelImportValidationID);
        }
        public FuelImportValidation Save()
        {
            // Checked in order deleted, new, edit; a new object that passes the add check still
            // reaches the edit check, so saving it needs both permissions.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FuelImportValidation"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportValidation"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FuelImportValidation"));

            return base.Save();
        }
        #endregion

        #region " Data Access - Create "

        /// <summary>
        /// RunLocal keeps creation on the calling side, where ApplicationContext.User is read.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            //*** Initialize business object properties before validation rules
            ZENNOTIAIdentity identity = (ZENNOTIAIdentity)ApplicationContext.User.Identity;

            // The cast throws InvalidCastException if the current identity is not a
            // ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, identity.UserId);

            base.DataPortal_Create();
        }

        #endregion

        #region " Data Access - Retrieve "
        /// <summary>
        /// Loads only the first row for the ID and throws DataPortalException when none is
        /// returned; insert, update and delete also call it to load or reload this object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
            {
                //*** Setup parameters
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportValidationID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                        return;
                    }
                    throw new DataPortalException(ExceptionResources.FuelImportValidationGet, this);
                }
            }
        }

        /// <summary>
        /// Same as the ID overload but filtered by configuration and field; again only the first
        /// row is used.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
            {
                //*** Setup parameters
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportFieldID", criteria.FuelImportFieldID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                        return;
                    }
                    throw new DataPortalException(ExceptionResources.FuelImportValidationGet, this);
                }
            }
        }



        /// <summary>
        /// Order matters: the Original* copies are read back after From, To and operator are
        /// loaded, and Crc32 is computed last so it covers every field loaded before it.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelImportValidationIDProperty, dr.GetInt32("FuelImportValidationID"));
            LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(FieldIDProperty, dr.GetInt32("FieldID"));
            LoadProperty(FromValueProperty, dr.GetString("FromValue"));
            LoadProperty(ToValueProperty, dr.GetString("ToValue"));
            // Example: a row with FromValue "10" loads OriginalFromValue "10" as well, so
            // CheckUpdate sees no change until FromValue is edited.
            LoadProperty(OriginalFromValueProperty, ReadProperty(FromValueProperty));
            LoadProperty(OriginalToValueProperty, ReadProperty(ToValueProperty));

            LoadProperty(IsAcceptedProperty, dr.GetBoolean("IsAccepted"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(FuelImportOperatorIDProperty, dr.GetInt32("FuelImportOperatorID"));
            LoadProperty(OriginalFuelImportOperatorIDProperty, ReadProperty(FuelImportOperatorIDProperty));
            LoadProperty(FuelImportOperatorDescProperty, dr.GetString("OperatorDesc"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // The checksum is taken from the FieldManager after all fields above are loaded.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
        #endregion

        #region " Data Access - Update "
        /// <summary>
        /// Runs in a TransactionScope; CheckInsert queries for a matching row before the insert
        /// command is built, so a duplicate throws before anything is written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            //*** Get the context
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //*** Check duplicate record
                CheckInsert();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationInsert"))
                {
                    //*** Setup Parameters
                    SetValues(ctx, cmd);
                    // The new ID and created date come back as output parameters, read after
                    // ExecuteNonQuery.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_FuelImportValidationID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    //*** Check affected rows
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportValidationNew, this);

                    //*** Update local properties if needed
                    LoadProperty(FuelImportValidationIDProperty, (int)cmd.Parameters["@p_FuelImportValidationID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate is the output parameter added in SetValues.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Reloaded from the stored row (operator description included) after the
                    // generated values are loaded, so a later update's concurrency check matches
                    // the newly stored row.
                    DataPortal_Fetch(ReadProperty(FuelImportValidationIDProperty));
                }
            }
        }

        /// <summary>
        /// A new child saved through its list runs the same insert, including the duplicate check
        /// and the reload.
        /// </summary>
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        /// <summary>
        /// Order: the checksum check runs before the duplicate check, so a row changed or removed
        /// by someone else throws before any duplicate query or update.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            //*** Trace logging
            Logger.Info("FuelImportValidation DataPortal_Update");

            //*** Get the context
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //*** Check checksum
                CheckConcurrency(ReadProperty(FuelImportValidationIDProperty));

                //*** Check duplicate record
                CheckUpdate();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationUpdate"))
                {
                    //*** Setup Parameters
                    SetValues(ctx, cmd);
                    // The key is appended after the shared parameters from SetValues.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportValidationID", ReadProperty(FuelImportValidationIDProperty)));

                    //*** Check affected rows
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportValidationUpdate, this);

                    //*** Update local properties if needed
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // Reloading the stored row (operator description included) keeps the object
                    // usable for a further save without a false concurrency failure.
                    DataPortal_Fetch(ReadProperty(FuelImportValidationIDProperty));
                }
            }
        }


        //*** Set the values before update
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            //*** Overwrite the userID with the current user
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", ReadProperty(FuelImportConfigurationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", ReadProperty(FieldIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FromValue", ReadProperty(FromValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ToValue", ReadProperty(ToValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsAccepted", ReadProperty(IsAcceptedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportOperatorID", ReadProperty(FuelImportOperatorIDProperty)));
            // Output parameter shared by insert and update; both read it back after
            // ExecuteNonQuery.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }

        /// <summary>
        /// Deletes a loaded root object; CheckConcurrency then compares against the Crc32 taken
        /// when this object was loaded.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            //*** Trace logging
            Logger.Info("FuelImportValidation DataPortal_DeleteSelf");

            DataPortal_Delete(ReadProperty(FuelImportValidationIDProperty));
        }

        /// <summary>
        /// Called when an item removed from FuelImportValidationList is saved with the list.
        /// </summary>
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(FuelImportValidationIDProperty));
        }

        /// <summary>
        /// Shared by the static Delete, DeleteSelf and Child_DeleteSelf paths; the whole delete
        /// runs inside one transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int fuelImportValidationID)
        {
            //*** Get the context
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // A new instance (the static Delete path) has no checksum yet, so the row is
                // loaded first and the concurrency check compares it with itself; a missing row
                // throws from DataPortal_Fetch.
                if (IsNew)
                    DataPortal_Fetch(fuelImportValidationID);
                //*** Check checksum
                CheckConcurrency(fuelImportValidationID);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationDelete"))
                {
                    //*** Setup parameters
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportValidationID", fuelImportValidationID));

                    //*** Check affected rows
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportValidationDelete, this);
                }
            }
        }
        #endregion

        #region " Data Access - Check "
        //*** Check the checksum before update or delete
        private void CheckConcurrency(int fuelImportValidationID)
        {
            // Loads the stored row into a temporary object whose constructor computes its own
            // checksum; no row throws EntityNotExist, and a checksum differing from the one kept
            // at load time throws ConcurrencyException.
            FuelImportValidation tmp = null;

            //*** Get the context
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
            {
                //*** Setup parameters
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportValidationID", fuelImportValidationID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        tmp = new FuelImportValidation(dr);
                    }
                }
            }

            //*** Check the object is exists
            if (object.Equals(tmp, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FuelImportValidation"), this);
            
            //*** Check crc values
            if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FuelImportValidation"), this);
        }

        //*** Check the record is exists before insert
        private void CheckInsert()
        {
            // Queries by configuration, field, from value and operator; the result is a duplicate
            // when ExecuteScalar returns anything other than null.
            bool isDuplicated = false;

            //*** Get the context
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
            {
                //*** Setup Parameters
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", ReadProperty(FuelImportConfigurationIDProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportFieldID", ReadProperty(FieldIDProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FromValue", ReadProperty(FromValueProperty)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportOperatorID", ReadProperty(FuelImportOperatorIDProperty)));
                // The to value is sent only when non-empty, so a null or "" ToValue leaves
                // @p_ToValue out of the query.
                if (!String.IsNullOrEmpty(ReadProperty(ToValueProperty)))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ToValue", ReadProperty(ToValueProperty)));
                }

                isDuplicated = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }

            if (isDuplicated)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        //*** Check the record is exists before update
        private void CheckUpdate()
        {
            // Runs the duplicate check only when Function.GetChangeState reports a change in from
            // value, to value or operator against the originals; with ChangeState.None, for
            // example only IsAccepted edited, the update goes ahead unchecked.
            if (Function.GetChangeState(ReadProperty(OriginalFromValueProperty), ReadProperty(FromValueProperty), ReadProperty(OriginalToValueProperty), ReadProperty(ToValueProperty), ReadProperty(OriginalFuelImportOperatorIDProperty), ReadProperty(FuelImportOperatorIDProperty)).Equals(ChangeState.None))
                return;

            CheckInsert();
        }
        #endregion

       
        /// <summary>
        /// Runs the command below through the data portal; it deletes all validations of each
        /// listed field within the given configuration.
        /// </summary>
        public static void DeleteFuelImportValidationForField(int fuelImportConfigurationID, List<Int32> fuelImportFieldID)
        {
            DataPortal.Execute(new DeleteFuelImportValidationForFieldCommand(fuelImportConfigurationID, fuelImportFieldID));
        }

        /// <summary>
        /// Holds nullable IDs; the constructor takes the field ID first, then the configuration ID.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int? _fuelImportFieldID;
            private readonly int? _fuelImportConfigurationID;

            public int? FuelImportFieldID
            {
                get { return _fuelImportFieldID; }
            }

            public int? FuelImportConfigurationID
            {
                get { return _fuelImportConfigurationID; }
            }


            public Criteria(int? fuelImportFieldID, int? fuelImportConfigurationID)
            {
                _fuelImportConfigurationID = fuelImportConfigurationID;
                _fuelImportFieldID = fuelImportFieldID;
            }
        }

        /// <summary>
        /// Command object that carries the configuration ID and the field ID list to
        /// DataPortal_Execute.
        /// </summary>
        [Serializable()]
        private class DeleteFuelImportValidationForFieldCommand : CommandBase<DeleteFuelImportValidationForFieldCommand>
        {
            private int _fuelImportConfigurationID;
            private List<int> _fuelImportFieldID;



            public DeleteFuelImportValidationForFieldCommand(int fuelImportConfigurationID, List<Int32> fuelImportFieldID)
            {
                _fuelImportConfigurationID = fuelImportConfigurationID;
                _fuelImportFieldID = fuelImportFieldID;
            }

            /// <summary>
            /// All fields are deleted inside one transaction scope; an empty list does nothing, and
            /// a null list throws NullReferenceException from the foreach.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                foreach (var f in _fuelImportFieldID)
                {
                    DeleteAllFieldValidations(f);
                }
            }
            
            /// <summary>
            /// Loads every validation for the field and configuration, removes them all, and saves
            /// the list so each removed item is deleted through Child_DeleteSelf.
            /// </summary>
            private void DeleteAllFieldValidations(int fieldNameID)
            {
                FuelImportValidationList deleteFuelImportValidationList = FuelImportValidationList.Get(fieldNameID, _fuelImportConfigurationID);

                // Walks from the end so each removal leaves the lower indices in place; with Count
                // 3 it removes indices 2, 1, then 0.
                for (int i = deleteFuelImportValidationList.Count - 1; i >= 0; i--)
                {
                    deleteFuelImportValidationList.RemoveFuelImportValidationItem(deleteFuelImportValidationList[i].FuelImportValidationID);
                }
                // The list save runs the deletes; the returned list is assigned but not used
                // further.
                deleteFuelImportValidationList = deleteFuelImportValidationList.Save();
            }
        }
    }
}
