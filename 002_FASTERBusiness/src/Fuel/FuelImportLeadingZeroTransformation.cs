/*
 * Holds one stored leading-zero transformation record, made of a Behavior choice and an integer
 * Value plus audit fields, and moves it to and from the database through stored procedures that
 * the Csla data portal calls. The static factories check the fuel import configuration permission
 * before create, fetch or save, and then hand off to DataPortal, which runs the matching
 * DataPortal_ method. Fetch fills every field from a reader and records a checksum of the loaded
 * fields in Crc32. Update and delete first re-read the row and compare checksums, so a record that
 * changed after it was loaded is refused. A nested command deletes a layout transformation and
 * then the leading-zero record it points to.
 */
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System;
using System.Data;
using System.Security;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Remove leading zeros from a string
    /// </summary>
    [Serializable]
    public class FuelImportLeadingZeroTransformation : BusinessBase<FuelImportLeadingZeroTransformation>
    {
        #region Business Methods

        /// <summary>
        /// Identity key assigned by the database. It has no setter and is only loaded, either from
        /// a fetched row or from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportLeadingZeroTransformationIDProperty = RegisterProperty<int>(c => c.FuelImportLeadingZeroTransformationID);

        public int FuelImportLeadingZeroTransformationID
        {
            get => GetProperty(FuelImportLeadingZeroTransformationIDProperty);
        }

        #region Behavior

        private static readonly PropertyInfo<LeadingZeroTransformationBehavior> BehaviorProperty = RegisterProperty<LeadingZeroTransformationBehavior>(c => c.Behavior);

        /// <summary>
        /// What to do if leading zeros are found
        /// </summary>
        public LeadingZeroTransformationBehavior Behavior
        {
            get => GetProperty(BehaviorProperty);
            // SetProperty marks the object dirty, unlike the LoadProperty calls used by the fetch
            // and save paths, which change the field without tracking the change.
            set => SetProperty(BehaviorProperty, value);
        }

        #endregion

        #region Value

        /// <summary>
        /// The class adds no business rules, so any int is accepted here, including zero or a
        /// negative number.
        /// </summary>
        private static readonly PropertyInfo<int> ValueProperty = RegisterProperty<int>(c => c.Value);

        public int Value
        {
            get => GetProperty(ValueProperty);
            set => SetProperty(ValueProperty, value);
        }

        #endregion

        #region CreatedDate

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            // Callers see the value after Function.ToLocalTime on every read, while Fetch and the
            // checksum work with the value exactly as it was loaded.
            get => Function.ToLocalTime(GetProperty(CreatedDateProperty));
        }

        #endregion

        #region ModifiedDate

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get => Function.ToLocalTime(GetProperty(ModifiedDateProperty));
        }

        #endregion

        #region CreatedUserID

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public int CreatedUserID
        {
            // Set from the current identity in DataPortal_Create and sent only on insert; updates
            // never send or change it.
            get => GetProperty(CreatedUserIDProperty);
        }

        #endregion

        #region ModifiedUserID

        /// <summary>
        /// SetValues overwrites this with the current user's ID on every insert and update.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get => GetProperty(ModifiedUserIDProperty);
        }

        #endregion

        #region Crc32
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// Crc32Property used for optimistic concurrency
        /// </summary>
        public uint Crc32
        {
            // Recomputed after fetch, insert and update. CheckConcurrency compares it with the
            // checksum of a freshly read copy of the same row.
            get => GetProperty(Crc32Property);
        }

        #endregion

        #endregion

        #region Construction

        /// <summary>
        /// Private so that callers go through the factories; the data portal still creates
        /// instances through it.
        /// </summary>
        private FuelImportLeadingZeroTransformation()
        {
        }

        /// <summary>
        /// CheckConcurrency uses this to build a copy from the current row. MarkOld makes the copy
        /// count as an existing record rather than a new one.
        /// </summary>
        internal FuelImportLeadingZeroTransformation(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion Construction

        #region Factory Methods
        /// <summary>
        /// Checks if a new object can be created.
        /// </summary>
        /// <returns>True if the object can be created otherwise false.</returns>
        public static bool CanAddObject()
        {
            // All four Can methods check the same FuelImportConfiguration permission, so a user
            // may either add, view, edit and delete these records or do none of them.
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        /// <summary>
        /// Checks if an object can be retrieved.
        /// </summary>
        /// <returns>True if the object can be retrieved otherwise false.</returns>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        /// <summary>
        /// Checks if an object can be deleted.
        /// </summary>
        /// <returns>True if the object can be deleted otherwise false.</returns>
        public static bool CanDeleteObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        /// <summary>
        /// Checks if an object can be edited.
        /// </summary>
        /// <returns>True if the object can be updated otherwise false.</returns>
        public static bool CanEditObject()
        {
            return FuelPermission.Check(FuelPerm.FuelImportConfiguration);
        }

        public static FuelImportLeadingZeroTransformation NewFuelImportLeadingZeroTransformation()
        {
            // The check runs before any data portal call, so a user without the permission gets a
            // SecurityException before the database is touched.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportLeadingZeroTransformation"));
            }

            // Goes to DataPortal_Create, which runs locally and records the creating user.
            return DataPortal.Create<FuelImportLeadingZeroTransformation>();
        }

        public static FuelImportLeadingZeroTransformation Get(int fuelImportLeadingZeroTransformationID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLeadingZeroTransformation"));
            }

            // Runs DataPortal_Fetch. An ID with no matching row ends in a DataPortalException
            // instead of a null result.
            return DataPortal.Fetch<FuelImportLeadingZeroTransformation>(fuelImportLeadingZeroTransformationID);
        }

        /// <summary>
        /// The checks add up: a deleted object needs delete and edit rights, a new one needs add
        /// and edit rights, and the edit check runs on every save.
        /// </summary>
        public FuelImportLeadingZeroTransformation Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FuelImportLeadingZeroTransformation"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FuelImportLeadingZeroTransformation"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FuelImportLeadingZeroTransformation"));
            }

            // base.Save chooses insert, update or delete from IsNew and IsDeleted and returns the
            // saved object, which callers should use in place of this one.
            return base.Save();
        }

        #endregion

        #region DataPortal

        /// <summary>
        /// RunLocal keeps creation on the client, so the identity read below belongs to the caller.
        /// The cast to ZENNOTIAIdentity throws if the current identity is of another type.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // assume default userID of the user of the current security context
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            base.DataPortal_Create();
        }

        /// <summary>
        /// Reads the single row for the given ID and leaves the column mapping to Fetch.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLeadingZeroTransformationGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelImportLeadingZeroTransformationID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row means the ID does not exist. The exception is thrown
                        // inside the using blocks, so the reader, command and manager are still
                        // disposed.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.FuelImportConfigurationGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match the result set of FuelImportLeadingZeroTransformationGet; a
        /// missing column makes the read fail.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            LoadProperty(FuelImportLeadingZeroTransformationIDProperty, dr.GetInt32("FuelImportLeadingZeroTransformationID"));
            // Behavior is stored as an int and cast to the enum without a range check, so an
            // unknown number becomes an undefined enum value.
            LoadProperty(BehaviorProperty, (LeadingZeroTransformationBehavior)dr.GetInt32("Behavior"));
            LoadProperty(ValueProperty, dr.GetInt32("Value"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // The checksum is taken last, after every other field is loaded, so it covers the
            // whole row; CheckConcurrency compares against it.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// TransactionScope runs the insert inside a System.Transactions scope, which joins an
        /// ambient transaction if one exists or starts a new one.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLeadingZeroTransformationInsert"))
                {
                    // SetValues adds Behavior, Value, ModifiedUserID and the @p_ModifiedDate
                    // output parameter, which is read back below.
                    SetValues(manager, cmd);
                    cmd.Parameters.Add(manager.CreateOutParameter("@p_FuelImportLeadingZeroTransformationID", DbType.Int32));
                    cmd.Parameters.Add(manager.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(manager.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // The affected row count goes to Function.CheckRowsAffected together with the
                    // error message for a failed insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FuelImportConfigurationNew, this);
                    // Output values are read only after ExecuteNonQuery. The casts assume the
                    // procedure set them, because casting a DBNull value to int or DateTime
                    // throws.
                    LoadProperty(FuelImportLeadingZeroTransformationIDProperty, (int)cmd.Parameters["@p_FuelImportLeadingZeroTransformationID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The checksum is refreshed so that a later update compares against the values
                    // just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before SetValues, which overwrites ModifiedUserID in
                // the field manager, so the check sees the fields as they were loaded. If the
                // stored row changed in the meantime, the update stops here.
                CheckConcurrency(ReadProperty(FuelImportLeadingZeroTransformationIDProperty));

                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLeadingZeroTransformationUpdate"))
                {
                    SetValues(manager, cmd);
                    // The row is identified by ID alone; CreatedUserID and CreatedDate are not
                    // sent on update.
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelImportLeadingZeroTransformationID", ReadProperty(FuelImportLeadingZeroTransformationIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FuelImportConfigurationUpdate, this);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Save reaches this for an object marked by Delete, and it forwards the loaded ID.
            DataPortal_Delete(ReadProperty(FuelImportLeadingZeroTransformationIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int fuelImportLeadingZeroTransformationID)
        {
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Delete uses the same checksum check as update, so a row that someone else
                // changed is not removed.
                CheckConcurrency(fuelImportLeadingZeroTransformationID);
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLeadingZeroTransformationDelete"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelImportLeadingZeroTransformationID", fuelImportLeadingZeroTransformationID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FuelImportConfigurationDelete, this);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It stamps ModifiedUserID from the current identity before
        /// adding it, so the saved modifier is whoever performs the save.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Convert.ToInt32 sends the enum's underlying number, which is the same form that
            // Fetch casts back.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Behavior", Convert.ToInt32(ReadProperty(BehaviorProperty))));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Value", ReadProperty(ValueProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
        }

        /// <summary>
        /// Re-reads the row by ID into a separate object, whose reader constructor computes its own
        /// checksum, and compares that checksum with this object's stored Crc32.
        /// </summary>
        private void CheckConcurrency(int fuelImportLeadingZeroTransformationID)
        {
            FuelImportLeadingZeroTransformation result = null;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLeadingZeroTransformationGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelImportLeadingZeroTransformationID", fuelImportLeadingZeroTransformationID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            result = new FuelImportLeadingZeroTransformation(dr);
                        }
                    }
                }
            }

            // A missing row means the record was deleted after this object loaded it.
            if (ReferenceEquals(result, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FuelImportLeadingZeroTransformation"), this);
            }

            // For example, if another user changed Value after this object was loaded, the fresh
            // row's checksum differs from the stored one and a concurrency exception is thrown.
            if (ReadProperty(Crc32Property).Equals(result.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FuelImportLeadingZeroTransformation"), this);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs inside the data portal, so both deletes happen within one Execute call, and each
        /// Save still goes through the permission checks of its own class.
        /// </summary>
        [Serializable]
        private class DeleteLeadingZeroTransformationCommand : CommandBase<DeleteLeadingZeroTransformationCommand>
        {
            private int _fuelImportLayoutTransformationID;

            public DeleteLeadingZeroTransformationCommand(int fuelImportLayoutTransformationID)
            {
                _fuelImportLayoutTransformationID = fuelImportLayoutTransformationID;
            }

            protected override void DataPortal_Execute()
            {
                // get the LayoutTransformation
                var transformation = FuelImportLayoutTransformation.Get(_fuelImportLayoutTransformationID);
                // delete it
                transformation.Delete();
                // Save on an object marked deleted performs the delete; the object it returns is
                // not kept.
                transformation.Save();

                // get the child LeadingZeroTransformation
                var leadingZero = Get(transformation.TransformationTypeID);
                // delete it
                leadingZero.Delete();
                // The leading-zero record is found through the TransformationTypeID of the layout
                // transformation loaded above, so the layout record is deleted first and this one
                // second.
                leadingZero.Save();
            }
        }

        /// <summary>
        /// Public entry point. The ID it takes belongs to a layout transformation, not to a
        /// leading-zero record.
        /// </summary>
        public static void DeleteLeadingZeroTransformation(int fuelImportLayoutTransformationID)
        {
            DataPortal.Execute(new DeleteLeadingZeroTransformationCommand(fuelImportLayoutTransformationID));
        }

        #endregion
    }
}
