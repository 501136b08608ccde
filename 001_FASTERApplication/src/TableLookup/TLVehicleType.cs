using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Web;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Data.SqlClient;
using System.ComponentModel;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVehicleType (editable root object).
    /// </summary>
    [Serializable]
    public class TLVehicleType : BusinessBase<TLVehicleType>
    {
        #region Properties

        /// <summary>
        /// The ID has no setter; it is loaded only from the insert's output parameter or from a
        /// fetched row, so a new object reads 0 until it is saved.
        /// </summary>
        private static readonly PropertyInfo<int> VehicleTypeIDProperty = RegisterProperty<int>(typeof(TLVehicleType), new PropertyInfo<int>("VehicleTypeID", "Vehicle Type ID"));
        /// <summary>
        /// Gets the Vehicle Type ID.
        /// </summary>
        /// <value>The Vehicle Type ID.</value>
        public int VehicleTypeID
        {
            get { return GetProperty(VehicleTypeIDProperty); }
        }

        /// <summary>
        /// The description must be present and at most 60 characters, and it is checked against
        /// other rows for duplicates on insert and on update.
        /// </summary>
        private static readonly PropertyInfo<string> VehicleTypeDescProperty = RegisterProperty<string>(typeof(TLVehicleType), new PropertyInfo<string>("VehicleTypeDesc", "Vehicle Type Description"));
        /// <summary>
        /// Gets the Vehicle Type Desc.
        /// </summary>
        /// <value>The Vehicle Type Desc.</value>
        public string VehicleTypeDesc
        {
            get { return GetProperty(VehicleTypeDescProperty); }
            set { SetProperty(VehicleTypeDescProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLVehicleType), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(typeof(TLVehicleType), new PropertyInfo<int>("ClassID", "Class ID"));
        /// <summary>
        /// Gets the Class ID.
        /// </summary>
        /// <value>The Class ID.</value>
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
            set { SetProperty(ClassIDProperty, value); }
        }

        /// <summary>
        /// Holds the description as last read from the database, so CheckUpdate can tell whether
        /// the user changed it before it runs duplicate queries.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalVehicleTypeDescProperty = RegisterProperty<string>(typeof(TLVehicleType), new PropertyInfo<string>("OriginalVehicleTypeDesc", "Original Vehicle Type Description"));
        /// <summary>
        /// Gets the Original Vehicle Type Description.
        /// </summary>
        /// <value>The Original Vehicle Type Description.</value>
        public string OriginalVehicleTypeDesc
        {
            get { return GetProperty(OriginalVehicleTypeDescProperty); }
        }

        /// <summary>
        /// Holds the class ID as last read from the database; CheckUpdate compares it with ClassID
        /// to pick which duplicate query to run.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalClassIDProperty = RegisterProperty<int>(typeof(TLVehicleType), new PropertyInfo<int>("OriginalClassID", "Original Class ID"));
        /// <summary>
        /// Gets the Original Class ID.
        /// </summary>
        /// <value>The Original Class ID.</value>
        public int OriginalClassID
        {
            get { return GetProperty(OriginalClassIDProperty); }
        }

        /// <summary>
        /// Checksum of the field values, taken after every fetch, insert and update;
        /// CheckConcurrency compares it with a fresh read to detect edits made by another user
        /// since this copy was loaded.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLVehicleType), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the checksum.
        /// </summary>
        /// <value>The Crc32.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion // Properties

        #region Business & Validation Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Keep the base call first so rules registered by the base class are not lost.
            base.AddBusinessRules();

            // Add Business Rules                       
            BusinessRules.AddRule(new Required(VehicleTypeDescProperty));
            // ClassID defaults to 0 on a new object, so this rule keeps the object invalid until a
            // real class is chosen.
            BusinessRules.AddRule(new MinValue<int>(ClassIDProperty, 1));

            // Add Validation Rules            
            BusinessRules.AddRule(new MaxLength(VehicleTypeDescProperty, 60));

        }

        #endregion // Business & Validation Rules

        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can add a TLVehicleType.
        /// </summary>
        /// <returns>A value indicating whether the current user has permission to perform the action.</returns>
        public static bool CanAddObject()
        {
            // Every authorization check returns true, so the guards in the factory methods and
            // Save never throw as written.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can read the TLVehicleType object.
        /// </summary>
        /// <returns>A value indicating whether the current user has permission to perform the action.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can delete object].
        /// </summary>
        /// <returns><c>true</c> if [can delete object]; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can edit object].
        /// </summary>
        /// <returns><c>true</c> if [can edit object]; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion // Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Creates new TLVehicleTypeNew.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLVehicleType"/> object.</returns>        
        public static TLVehicleType NewTLVehicleType()
        {
            if (!CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLVehicleType")); }
            return Csla.DataPortal.Create<TLVehicleType>();
        }

        /// <summary>
        /// Returns a <see cref="TLVehicleType"/> object of the specified VehicleTypeID.
        /// </summary>
        /// <param name="vehicleTypeID">The VehicleTypeID.</param>
        /// <returns>A reference to the fetched <see cref="TLVehicleType"/> object.</returns>        
        public static TLVehicleType Get(int vehicleTypeID)
        {
            if (!CanGetObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVehicleType")); }

            return DataPortal.Fetch<TLVehicleType>(vehicleTypeID);
        }

        #endregion // Factory Methods        

        #region [CRU] Database Operations

        /// <summary>
        /// Persists the vehicle type.
        /// </summary>
        /// <returns>An instance of <see cref="TLVehicleType"/>.</returns>
        public TLVehicleType Save()
        {
            // A deleted object is checked against delete rights, a new one against add rights, and
            // every save also passes the edit check, including deletes and inserts.
            if (IsDeleted && !CanDeleteObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLVehicleType")); }
            if (IsNew && !CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLVehicleType")); }
            if (!CanEditObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLVehicleType")); }
            return base.Save();
        }

        /// <summary>
        /// Initializes a new object and checks its rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules at once so a blank object reports itself invalid (missing
            // description, class below 1) before the user types anything.
            CheckObjectRules();
        }

        /// <summary>
        /// Inserts the vehicle type into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The duplicate check runs before the insert command, so a matching row stops the
            // insert before anything is written.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(VehicleTypeDescProperty), ReadProperty(ClassIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The stored procedure returns the new key through this output parameter; it
                    // is read back after the command runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VehicleTypeID", DbType.Int32));

                    //Check Rows Affected
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVehicleTypeNew, this);

                    // The ID must be loaded before the checksum is taken, because the checksum
                    // covers the field values and a later concurrency check recomputes it from a
                    // row that has the real ID.
                    LoadProperty(VehicleTypeIDProperty, (int)cmd.Parameters["@p_VehicleTypeID"].Value);
                    LoadProperty(OriginalVehicleTypeDescProperty, ReadProperty(VehicleTypeDescProperty));
                    LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        /// <summary>
        /// Updates the vehicle type in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The concurrency check comes first so a stale or deleted record fails before the
            // duplicate check or the update runs.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(VehicleTypeIDProperty));
                CheckUpdate(ReadProperty(VehicleTypeDescProperty), ReadProperty(ClassIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeID", ReadProperty(VehicleTypeIDProperty)));

                    //Check Rows Affected
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVehicleTypeUpdate, this);
                    // The checksum is refreshed after a successful write so the next save compares
                    // against the values just stored, not the ones first loaded.
                    LoadProperty(OriginalVehicleTypeDescProperty, ReadProperty(VehicleTypeDescProperty));
                    LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; the ID parameter is added by each caller because insert
        /// needs it as output and update as input.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeDesc", ReadProperty(VehicleTypeDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Deletes this vehicle type from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Passes the loaded ID, so the concurrency and foreign key checks in DataPortal_Delete
            // apply here too.
            DataPortal_Delete(ReadProperty(VehicleTypeIDProperty));
        }


        /// <summary>
        /// Deletes the vehicle type with the given ID from the database.
        /// </summary>
        /// <param name="criteria">The VehicleTypeID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                // Refuses the delete while other records still refer to this type. The count is
                // taken with the VehicleTypeID property rather than the criteria argument; the two
                // match only when called through DataPortal_DeleteSelf.
                if (ForeignKeyInfoList.GetForeignKeyCount("VehicleTypeID", VehicleTypeID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeID", criteria));

                    //Check Rows Affected
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVehicleTypeDelete, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLVehicleType"/> object from the database.
        /// </summary>
        /// <param name="criteria">The VehicleTypeID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // Only the first row is read; the procedure is called with an ID here,
                            // so at most one match is expected.
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLVehicleTypeGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Fetches by description through the same procedure; when no row matches it throws, as the
        /// ID fetch does.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            // Execute.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {
                   
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeDesc", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLVehicleTypeGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLVehicleType"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader"/> to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(VehicleTypeIDProperty, rdr.GetInt32("VehicleTypeID"));
            LoadProperty(VehicleTypeDescProperty, rdr.GetString("VehicleTypeDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            // The original values are copied from the loaded fields so that a later edit can be
            // compared against what the database held.
            LoadProperty(OriginalVehicleTypeDescProperty, ReadProperty(VehicleTypeDescProperty));
            LoadProperty(OriginalClassIDProperty, ReadProperty(ClassIDProperty));
            // Taken last, after every field including the originals is loaded, so the value
            // matches what a fresh fetch of the same row would produce.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Checks the insertion care for Database.
        /// </summary>
        /// <param name="vehicleTypeDesc">Vehicle Type Desc.</param>
        /// <param name="classID">Class ID.</param>
        private void CheckInsert(string vehicleTypeDesc, int classID)
        {
            // The procedure is queried twice: first by description, then, if nothing matched, by
            // class with the description parameter set to null. A hit on either query blocks the
            // insert.
            bool result = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeDesc", vehicleTypeDesc));

                    // ExecuteScalar returns null when there are no rows, so any non-null result
                    // means a match exists.
                    result = !(Equals(cmd.ExecuteScalar(), null));

                    if (!result)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", classID));
                        cmd.Parameters["@p_VehicleTypeDesc"].Value = null;

                        result = !(Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }

            if (result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string vehicleTypeDesc, int classID)
        {
            bool result = false;

            // ChangeState tells which of description and class differ from their original values.
            // For example, if only the description changed, only the description is looked up.
            ChangeState state = Function.GetChangeState(ReadProperty(OriginalVehicleTypeDescProperty), vehicleTypeDesc, ReadProperty(OriginalClassIDProperty), classID);

            // When neither field changed, the record cannot collide with another, so no query is
            // made.
            if (state.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {

                    if (state.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeDesc", vehicleTypeDesc));
                        result = !(Equals(cmd.ExecuteScalar(), null));
                    }
                    else if (state.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", classID));
                        result = !(Equals(cmd.ExecuteScalar(), null));
                    }
                    else
                        CheckInsert(vehicleTypeDesc, classID);
                }
            }

            if (result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        /// <summary>
        /// Check concurrency; throws if the item no longer exists or has been changed by another user.
        /// </summary>        
        /// <param name="vehicleTypeID">The VehicleTypeID.</param>
        private void CheckConcurrency(int vehicleTypeID)
        {
            // The current row is read into a separate instance so its checksum is computed the
            // same way as the one held by this object.
            TLVehicleType vehicleType = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeID", vehicleTypeID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            vehicleType = new TLVehicleType(rdr);
                        }
                    }
                }
            }

            // Fails when the row was deleted after this copy was loaded.
            if (Equals(vehicleType, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLVehicleType"), this);

            // Any difference in checksum means the stored row no longer matches what this object
            // loaded, so the save is refused rather than overwriting the other change.
            if (ReadProperty(Crc32Property).Equals(vehicleType.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLVehicleType"), this);

        }
        #endregion // [CRU] Database Operations

        /// <summary>
        /// Initializes a new instance of the <see cref="TLVehicleType"/> class.
        /// </summary>
        private TLVehicleType()
        {
            /* force use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLVehicleType"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal TLVehicleType(NullableDataReader rdr)
        {
            // MarkOld makes the instance count as an existing record, not a new one, since it is
            // built from a database row.
            this.MarkOld();
            Fetch(rdr);
        }
    }
}
