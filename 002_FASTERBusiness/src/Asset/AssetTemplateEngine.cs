using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetTemplateEngine (editable child object).<br/>
    /// This is a generated <see cref="AssetTemplateEngine"/> business object.
    /// </summary>
    [Serializable]
    public class AssetTemplateEngine : BusinessBase<AssetTemplateEngine>
    {
        #region Class-Specific Properties

        #region AssetEngineID (get only)

        /// <summary>
        /// Gets the Asset Engine ID.
        /// </summary>
        /// <value>The Asset Engine ID.</value>
        public int AssetEngineID
        {
            get { return GetProperty(AssetEngineIDProperty); }
        }

        /// <summary>
        /// AssetEngineID property definition.
        /// </summary>
        private static readonly PropertyInfo<int> AssetEngineIDProperty = RegisterProperty<int>(typeof(AssetTemplateEngine), new PropertyInfo<int>("AssetEngineID", "Asset Engine ID"));
        #endregion

        #region AssetID

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// AssetID property definition
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateEngine), new PropertyInfo<int>("AssetID", "Asset ID"));

        #endregion

        #region EngineLocationID

        /// <summary>
        /// Gets or sets the Engine Location ID.
        /// </summary>
        /// <value>The Engine Location ID.</value>
        public int? EngineLocationID
        {
            get { return GetProperty(EngineLocationIDProperty); }
            set { SetProperty(EngineLocationIDProperty, value); }
        }

        /// <summary>
        /// EngineLocationID property definition
        /// </summary>
        private static readonly PropertyInfo<int?> EngineLocationIDProperty = RegisterProperty<int?>(typeof(AssetTemplateEngine), new PropertyInfo<int?>("EngineLocationID", "Engine Location ID"));

        #endregion

        #region EngineID

        /// <summary>
        /// Gets or sets the Engine ID.
        /// </summary>
        /// <value>The Engine ID.</value>
        public int EngineID
        {
            get { return GetProperty(EngineIDProperty); }
            set { SetProperty(EngineIDProperty, value); }
        }

        /// <summary>
        /// EngineID property definition
        /// </summary>
        private static readonly PropertyInfo<int> EngineIDProperty = RegisterProperty<int>(typeof(AssetTemplateEngine), new PropertyInfo<int>("EngineID", "Engine ID"));

        #endregion

        #region EngineSerialNumber

        /// <summary>
        /// Gets or sets the Engine Serial Number.
        /// </summary>
        /// <value>The Engine Serial Number.</value>
        public string EngineSerialNumber
        {
            get { return GetProperty(EngineSerialNumberProperty); }
            set { SetProperty(EngineSerialNumberProperty, value); }
        }

        /// <summary>
        /// EngineSerialNumber property definition
        /// </summary>
        private static readonly PropertyInfo<string> EngineSerialNumberProperty = RegisterProperty<string>(typeof(AssetTemplateEngine), new PropertyInfo<string>("EngineSerialNumber", "Engine Serial Number"));

        #endregion

        #region OilCapacity

        /// <summary>
        /// Gets or sets the Oil Capacity.
        /// </summary>
        /// <value>The Oil Capacity.</value>
        public Decimal OilCapacity
        {
            get { return GetProperty(OilCapacityProperty); }
            set { SetProperty(OilCapacityProperty, value); }
        }

        /// <summary>
        /// OilCapacity property definition
        /// </summary>
        private static readonly PropertyInfo<Decimal> OilCapacityProperty = RegisterProperty<Decimal>(typeof(AssetTemplateEngine), new PropertyInfo<Decimal>("OilCapacity", "Oil Capacity"));

        #endregion

        #region OilID

        /// <summary>
        /// Gets or sets the Oil ID.
        /// </summary>
        /// <value>The Oil ID.</value>
        public int? OilID
        {
            get { return GetProperty(OilIDProperty); }
            set { SetProperty(OilIDProperty, value); }
        }

        /// <summary>
        /// OilID property definition
        /// </summary>
        private static readonly PropertyInfo<int?> OilIDProperty = RegisterProperty<int?>(typeof(AssetTemplateEngine), new PropertyInfo<int?>("OilID", "Oil ID"));

        #endregion

        #region OilUnitID

        /// <summary>
        /// Gets or sets the Oil Unit ID.
        /// </summary>
        /// <value>The Oil Unit ID.</value>
        public int? OilUnitID
        {
            get { return GetProperty(OilUnitIDProperty); }
            set { SetProperty(OilUnitIDProperty, value); }
        }

        /// <summary>
        /// OilUnitID property definition
        /// </summary>
        private static readonly PropertyInfo<int?> OilUnitIDProperty = RegisterProperty<int?>(typeof(AssetTemplateEngine), new PropertyInfo<int?>("OilUnitID", "Oil Unit ID"));
        #endregion

        #region Engine

        /// <summary>
        /// Gets or sets the Engine.
        /// </summary>
        /// <value>The Engine.</value>
        public string Engine
        {
            get { return GetProperty(EngineProperty); }
            set { SetProperty(EngineProperty, value); }
        }

        /// <summary>
        /// Engine property definition
        /// </summary>
        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(typeof(AssetTemplateEngine), new PropertyInfo<string>("Engine", "Engine"));

        #endregion

        #region EngineLocation

        /// <summary>
        /// Gets or sets the Engine Location.
        /// </summary>
        /// <value>The Engine Location.</value>
        public string EngineLocation
        {
            get { return GetProperty(EngineLocationProperty); }
            set { SetProperty(EngineLocationProperty, value); }
        }

        /// <summary>
        /// EngineLocation property definition
        /// </summary>
        private static readonly PropertyInfo<string> EngineLocationProperty = RegisterProperty<string>(typeof(AssetTemplateEngine), new PropertyInfo<string>("EngineLocation", "Engine Location"));

        #endregion

        #region Oil

        /// <summary>
        /// Gets or sets the Oil.
        /// </summary>
        /// <value>The Oil.</value>
        public string Oil
        {
            get { return GetProperty(OilProperty); }
            set { SetProperty(OilProperty, value); }
        }

        /// <summary>
        /// Oil property definition
        /// </summary>
        private static readonly PropertyInfo<string> OilProperty = RegisterProperty<string>(typeof(AssetTemplateEngine), new PropertyInfo<string>("Oil", "Oil"));

        #endregion

        #region UnitMeasure

        /// <summary>
        /// Gets or sets the Unit Measure.
        /// </summary>
        /// <value>The Unit Measure.</value>
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
            set { SetProperty(UnitMeasureProperty, value); }
        }

        /// <summary>
        /// Unit Measure property definition
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTemplateEngine), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        #endregion

        #region Crc32 (Checksum)

        /// <summary>
        /// Crc32 (checksum) property definition.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetTemplateEngine), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the checksum of the loaded values.
        /// </summary>
        /// <value>The Crc32 checksum.</value>
        public uint Crc32 
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #endregion

        #region Validation Rules

        /// <summary>
        /// Adds the validation rules.
        /// </summary>
        protected override void  AddBusinessRules()
        {
 	        base.AddBusinessRules();
            // An engine must be chosen: the default value 0 fails this rule, so a new object stays
            // invalid until EngineID is set.
            BusinessRules.AddRule(new MinValue<int>(EngineIDProperty, 1));
            // Serial numbers longer than 25 characters are rejected before reaching the database.
            BusinessRules.AddRule(new MaxLength(EngineSerialNumberProperty, 25));
            // Upper bound only; zero and negative capacities pass this rule.
            BusinessRules.AddRule(new MaxValue<Decimal>(OilCapacityProperty, 999.99m));
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetTemplateEngine"/> class.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private AssetTemplateEngine()
        {
            /* Do not use to create a Csla object. Use factory methods instead. */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetTemplateEngine"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is used in the data access layer (DAL) to load
        /// the object from the database, using the NullableDataReader object.
        /// </remarks>
        internal AssetTemplateEngine(NullableDataReader rdr) 
        {
            // mark the object as existing and load it
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetTemplateEngine"/> class.
        /// </summary>
        /// <param name="rdr">The NullableDataReader with the requested data.</param>
        /// <param name="isChild">
        /// When this parameter is true, the object is marked as a child.
        /// </param>
        /// <remarks>
        /// This constructor is used in the data access layer (DAL) to load
        /// the object from the database.
        /// </remarks>
        internal AssetTemplateEngine(NullableDataReader rdr, bool isChild)
        {
            // mark the object as existing and load it
            MarkOld();
            Fetch(rdr);
            // Only list loading marks items as children, so they are saved through the parent list
            // rather than on their own.
            if (isChild == true) MarkAsChild();
        }
        #endregion

        #region Identity
        /// <summary>
        /// Gets the AssetEngineID value of the object.
        /// </summary>
        /// <returns>The AssetEngineID value.</returns>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetEngineIDProperty);
        }
        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether this instance can add.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can add; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can delete; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Creates a new <see cref="AssetTemplateEngine"/> object, initializes it
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetTemplateEngine"/> object.</returns>
        public static AssetTemplateEngine NewAssetEngine()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateEngine"));
            return DataPortal.Create<AssetTemplateEngine>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetTemplateEngine"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetEngineID">The AssetEngineID parameter of the AssetTemplateEngine to fetch.</param>
        /// <returns>A reference to the fetched <see cref="AssetTemplateEngine"/> object.</returns>
        public static AssetTemplateEngine Get(int assetEngineID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateEngine"));
            return DataPortal.Fetch<AssetTemplateEngine>(assetEngineID);
        }
        /// <summary>
        /// Factory method. Deletes a <see cref="AssetTemplateEngine"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetEngineID">The AssetEngineID of the AssetTemplateEngine to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetEngineID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateEngine"));
            DataPortal.Delete<AssetTemplateEngine>(new SingleCriteria<AssetTemplateEngine, int>(assetEngineID));
        }

        /// <summary>
        /// Factory method. Saves a reference to the current <see cref="AssetTemplateEngine"/> object
        /// to the database.
        /// </summary>
        /// <returns>A reference to the saved <see cref="AssetTemplateEngine"/> object.</returns>
        public new AssetTemplateEngine Save()
        {
            // Each branch checks the permission matching the save kind; all currently allow
            // everything.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateEngine"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateEngine"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateEngine"));
            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Create data portal method (DataPortal_Create).
        /// This method is called to create a new object.
        /// </summary>
        [RunLocal]
		protected override void DataPortal_Create()
        {
            // check object rules on the new object
            CheckObjectRules();
        }
        #endregion

        #region Data Access - Fetch
        /// <summary>
        /// Called to load an object from the database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetEngineID",criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Exactly one row is expected; an unknown key throws instead of leaving an
                        // empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetEngineGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads properties from a NullableDataReader on the nullable field.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetEngineIDProperty, rdr.GetInt32("AssetEngineID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(EngineLocationIDProperty, rdr.GetNullableInt32("EngineLocationID"));
            LoadProperty(EngineIDProperty, rdr.GetInt32("EngineID"));
            LoadProperty(EngineSerialNumberProperty, rdr.GetString("EngineSerialNumber"));
            LoadProperty(OilCapacityProperty, rdr.GetDecimal("OilCapacity"));
            LoadProperty(OilIDProperty, rdr.GetNullableInt32("OilID"));
            LoadProperty(OilUnitIDProperty, rdr.GetNullableInt32("OilUnitID"));

            LoadProperty(EngineProperty, rdr.GetString("Engine"));
            LoadProperty(EngineLocationProperty, rdr.GetNullableString("EngineLocation"));
            LoadProperty(OilProperty, rdr.GetNullableString("Oil"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
            // The checksum is taken over every field loaded above, so it must stay the last load;
            // a change made between load and save makes the stored checksum differ from a fresh
            // read and CheckConcurrency then rejects the save.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Data Access - Insert
        /// <summary>
        /// Called to insert a new object into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineInsert"))
                {
                    SetValues(ctx,cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetEngineID", DbType.Int32));
                    // Throws when no row was inserted, so no key is read from an empty output
                    // parameter.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetEngineNew, this);

                    // The stored procedure returns the new key through this output parameter; it
                    // must be read before the checksum so the key is part of it.
                    LoadProperty(AssetEngineIDProperty,(int) cmd.Parameters["@p_AssetEngineID"].Value);
                    // Sets the baseline checksum for the first update or delete after insert.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Data Access - Update
        /// <summary>
        /// Shared by insert and update so both stored procedures get the same parameter set; the
        /// key is added separately because insert reads it back and update sends it.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            // Nullable properties are passed as is; null lookups for location, oil and unit are
            // allowed by the model.
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineLocationID", ReadProperty(EngineLocationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID",ReadProperty(EngineIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineSerialNumber",ReadProperty(EngineSerialNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OilCapacity" ,ReadProperty(OilCapacityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OilID",ReadProperty(OilIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OilUnitID" ,ReadProperty(OilUnitIDProperty)));
        }

        /// <summary>
        /// Called to update an existing object into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Call CheckConcurrency to check Crc32
                CheckConcurrency(ReadProperty(AssetEngineIDProperty));
                // Continue with Update
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineUpdate"))
                {
                    SetValues(ctx,cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetEngineID", ReadProperty(AssetEngineIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetEngineUpdate, this);
                    // Recomputed after the write so a later save of this same instance matches the
                    // row it just wrote; without it the next save would fail the concurrency
                    // check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Data Access - Delete Self
        /// <summary>
        /// Called to delete an object from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
            // Deletion is keyed only by the loaded key; for a new, never-saved object the key is
            // zero and the concurrency check throws because no row is found.
            int assetEngineID = ReadProperty(AssetEngineIDProperty);
            DataPortal_Delete(assetEngineID);
		}
        /// <summary>
        /// Called to delete an object from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		private void Child_DeleteSelf()
		{
            // Child path used when the parent list saves a removed item; it shares the same delete
            // and concurrency check.
            int assetEngineID = ReadProperty(AssetEngineIDProperty);
            DataPortal_Delete(assetEngineID);
		}

        /// <summary>
        /// Called to delete an object from the database.
        /// </summary>
        /// <param name="criteria">The criteria parameter is the AssetEngineID</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Call CheckConcurrency to check Crc32
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetEngineID",criteria));
                    // Throws when no row was deleted, which also covers a row removed between the
                    // check and the delete.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetEngineDelete, this);
                }
            }

        }

        /// <summary>
        /// Re-reads the row and compares its checksum with the one this object holds. It throws if
        /// the row is gone or if any field differs from when this object was loaded or last saved,
        /// so another user's edit blocks this update or delete.
        /// </summary>
        private void CheckConcurrency(int assetEngineID)
        {
            AssetTemplateEngine AssetTemplateEngine = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetEngineID",assetEngineID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // Builds a throwaway instance whose Crc32 is computed by the same
                            // Fetch, so both checksums cover the same fields in the same order.
                            AssetTemplateEngine = new AssetTemplateEngine(rdr);
                        }
                    }
                }
            }

            // Check if AssetTemplateEngine object exists
            if (Equals(AssetTemplateEngine, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetTemplateEngine"), this);
            }

            // Check if the Crc32 properties are different
            if (!ReadProperty(Crc32Property).Equals(AssetTemplateEngine.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetTemplateEngine"), this);
            }
        }
        #endregion
    }
}
