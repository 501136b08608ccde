using System;
using System.Data;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Contains methods/functions for Asset Transmission. Associated with an Asset.
    /// </summary>
    [Serializable()]
    public class AssetTransmission : BusinessBase<AssetTransmission>
    {
        #region Attributes

        /// <summary>
        /// Field values registered here feed the checksum that Fetch, insert and update compute
        /// over FieldManager.
        /// </summary>
        private static readonly PropertyInfo<int> AssetTransmissionIDProperty = RegisterProperty<int>(typeof(AssetTransmission), new PropertyInfo<int>("AssetTransmissionID", "Asset Transmission ID"));
        private static readonly PropertyInfo<String> TransmissionProperty = RegisterProperty<String>(typeof(AssetTransmission), new PropertyInfo<String>("Transmission", "Transmission"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTransmission), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<decimal> FluidCapacityProperty = RegisterProperty<decimal>(typeof(AssetTransmission), new PropertyInfo<decimal>("FluidCapacity", "Fluid Capacity"));
        private static readonly PropertyInfo<int?> FluidIDProperty = RegisterProperty<int?>(typeof(AssetTransmission), new PropertyInfo<int?>("FluidID", "Fluid ID"));
        private static readonly PropertyInfo<int?> FluidUnitIDProperty = RegisterProperty<int?>(typeof(AssetTransmission), new PropertyInfo<int?>("FluidUnitID", "Fluid Unit ID"));
        private static readonly PropertyInfo<String> TransmissionSerialNumberProperty = RegisterProperty<String>(typeof(AssetTransmission), new PropertyInfo<String>("TransmissionSerialNumber", "Transmission Serial Number"));
        private static readonly PropertyInfo<String> TransmissionDescProperty = RegisterProperty<String>(typeof(AssetTransmission), new PropertyInfo<String>("TransmissionDesc", "Transmission Description"));

        private static readonly PropertyInfo<String> FluidProperty = RegisterProperty<String>(typeof(AssetTransmission), new PropertyInfo<String>("Fluid", "Fluid"));
        private static readonly PropertyInfo<String> UnitMeasureProperty = RegisterProperty<String>(typeof(AssetTransmission), new PropertyInfo<String>("UnitMeasure", "Unit Measure"));

        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetTransmission), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        #endregion Attributes

        #region Properties

        /// <summary>
        /// Gets the Asset Transmission ID.
        /// </summary>
        /// <value>The Asset Transmission ID.</value>
        public int AssetTransmissionID
        {
            get { return GetProperty<int>(AssetTransmissionIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Transmission.
        /// </summary>
        /// <value>The Transmission.</value>
        public String Transmission
        {
            get { return GetProperty<String>(TransmissionProperty); }
            set { SetProperty<String>(TransmissionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Fluid Capacity.
        /// </summary>
        /// <value>The Fluid Capacity.</value>
        public decimal FluidCapacity
        {
            get { return GetProperty<decimal>(FluidCapacityProperty); }
            set { SetProperty<decimal>(FluidCapacityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Fluid ID.
        /// </summary>
        /// <value>The Fluid ID.</value>
        public int? FluidID
        {
            get { return GetProperty<int?>(FluidIDProperty); }
            set { SetProperty<int?>(FluidIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Fluid Unit ID.
        /// </summary>
        /// <value>The Fluid Unit ID.</value>
        public int? FluidUnitID
        {
            get { return GetProperty<int?>(FluidUnitIDProperty); }
            set { SetProperty<int?>(FluidUnitIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Transmission Serial Number.
        /// </summary>
        /// <value>The Transmission Serial Number.</value>
        public String TransmissionSerialNumber
        {
            get { return GetProperty<String>(TransmissionSerialNumberProperty); }
            set { SetProperty<String>(TransmissionSerialNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Transmission Description.
        /// </summary>
        /// <value>The Transmission Description.</value>
        public String TransmissionDesc
        {
            get { return GetProperty<String>(TransmissionDescProperty); }
            set { SetProperty<String>(TransmissionDescProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Fluid.
        /// </summary>
        /// <value>The Fluid.</value>
        public String Fluid
        {
            get { return GetProperty<String>(FluidProperty); }
            set { SetProperty<String>(FluidProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Unit Measure.
        /// </summary>
        /// <value>The Unit Measure.</value>
        public String UnitMeasure
        {
            get { return GetProperty<String>(UnitMeasureProperty); }
            set { SetProperty<String>(UnitMeasureProperty, value); }
        }

        /// <summary>
        /// Gets Checksum.
        /// </summary>
        /// <value>The Checksum.</value>
        public UInt32 Crc32
        {
            get { return GetProperty<UInt32>(Crc32Property); }
        }

        #endregion Properties

        #region Validation Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Transmission is required and at most 10 characters long.
            BusinessRules.AddRule(new Required(TransmissionProperty));
            BusinessRules.AddRule(new MaxLength(TransmissionProperty, 10));
            // Capacity must lie in 0 to 999.99 inclusive, so 0 passes and 1000 fails.
            BusinessRules.AddRule(new MinValue<decimal>(FluidCapacityProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(FluidCapacityProperty, 999.99M));
            BusinessRules.AddRule(new MaxLength(TransmissionSerialNumberProperty, 25));
        }

        #endregion Validation Rules

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can add an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can create an object of ths type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Adding needs the transmission edit flag combined with the vehicle flag into one mask
            // for AssetPermission.Check.
            return AssetPermission.Check(AssetPerm.Transmission_Edit | AssetPerm.Vehicle);
        }

        /// <summary>
        /// Determines whether this instance can get an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get an object of this type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.Transmission_View | AssetPerm.Vehicle);
        }

        /// <summary>
        /// Determines whether this instance can delete an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can delete an object of ths type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.Transmission_Delete | AssetPerm.Vehicle);
        }

        /// <summary>
        /// Determines whether this instance can edit an object of this type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit an object of ths type; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.Transmission_Edit | AssetPerm.Vehicle);
        }

        #endregion Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetTransmission"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetTransmission"/> object.</returns>
        public static AssetTransmission NewAssetTransmission()
        {
            // The permission check runs before any data portal call, so a refused caller never
            // reaches the database.
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTransmission"));
            }
            return DataPortal.Create<AssetTransmission>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetTransmission"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetTransmissionID">The Asset Transmission ID.</param>
        /// <returns>A reference to the fetched <see cref="AssetTransmission"/> object.</returns>
        public static AssetTransmission Get(int assetTransmissionID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTransmission"));
            }
            return DataPortal.Fetch<AssetTransmission>(assetTransmissionID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="AssetTransmission"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetTransmissionID">The Asset Transmission ID of the <see cref="AssetTransmission"/> to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetTransmissionID)
        {
            if (!CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTransmission"));
            }
            DataPortal.Delete<AssetTransmission>(new SingleCriteria<AssetTransmission, int>(assetTransmissionID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="AssetTransmission"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetTransmission"/> object.</returns>
        public new AssetTransmission Save()
        {
            // The delete and add checks apply only to their own state.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTransmission"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTransmission"));
            }

            // Every save, including inserts and deletes, also needs edit permission.
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTransmission"));
            }
            return base.Save();
        }

        #endregion Factory Methods

        #region Constructors

        /// <summary>
        /// Prevents a default instance of the <see cref="AssetTransmission"/> class from being created. 
        /// Required by CSLA .NET for serialization.
        /// </summary>
        private AssetTransmission() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetTransmission"/> class.
        /// </summary>
        /// <param name="rdr">The SqlDataReader or any KiSSDataReader object.</param>
        internal AssetTransmission(NullableDataReader rdr)
        {
            // The object is marked old before loading, so a row read here counts as existing and
            // not new.
            MarkOld();
            Fetch(rdr);
        }

        #endregion Constructors

        #region Data Access

        /// <summary>
        /// Gets the Object's Id Value.
        /// </summary>
        /// <returns>The Asset Transmission ID.</returns>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(AssetTransmissionIDProperty);
        }

        /// <summary>
        /// Override to run code when a new object is created by the DataPortal.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // This runs locally with no database call; it only evaluates the rules, so a new
            // object starts invalid until Transmission is set.
            CheckObjectRules();
        }

        /// <summary>
        /// Called by Csla.DataPortal on server when loading a <see cref="AssetTransmission"/> object.
        /// </summary>
        /// <param name="criteria">An object containing criteria values to identify the object.</param>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTransmissionID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used, and no row at all raises an error instead of
                        // returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetTransmissionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the fetch.
        /// </summary>
        /// <param name="rdr">The SqlDataReader or any KiSSDataReader object.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AssetTransmissionIDProperty, rdr.GetInt32("AssetTransmissionID"));
            LoadProperty<String>(TransmissionProperty, rdr.GetString("Transmission"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<decimal>(FluidCapacityProperty, rdr.GetDecimal("FluidCapacity"));
            LoadProperty<int?>(FluidIDProperty, rdr.GetNullableInt32("FluidID"));
            LoadProperty<int?>(FluidUnitIDProperty, rdr.GetNullableInt32("FluidUnitID"));
            LoadProperty<String>(TransmissionSerialNumberProperty, rdr.GetString("TransmissionSerialNumber"));
            LoadProperty<String>(TransmissionDescProperty, rdr.GetNullableString("TransmissionDesc"));

            LoadProperty<String>(FluidProperty, rdr.GetNullableString("Fluid"));
            LoadProperty<String>(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));

            // The checksum is loaded last so it is computed from the field values just read.
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Called by Csla.DataPortal to insert a <see cref="AssetTransmission"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionInsert"))
                {
                    SetValues(ctx, cmd);
                    // The procedure must fill this output; a null value would make the int cast
                    // below throw.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetTransmissionID", DbType.Int32));
                    // Passing true makes an unexpected affected-row count raise the given error.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTransmissionNew, this);
                    LoadProperty<int>(AssetTransmissionIDProperty, (int)cmd.Parameters["@p_AssetTransmissionID"].Value);
                    // The checksum is recomputed after insert so that a later update or delete
                    // compares against the saved values.
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Called by Csla.DataPortal to update a <see cref="AssetTransmission"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the update command, so a stale object fails
                // without writing anything.
                CheckConcurrency(ReadProperty<int>(AssetTransmissionIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTransmissionID", ReadProperty<int>(AssetTransmissionIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTransmissionUpdate, this);
                    // The checksum is refreshed so a second save of the same object does not fail
                    // the concurrency check.
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets the create/update values.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // TransmissionDesc, Fluid and UnitMeasure are never sent; they are only read back from
            // the database.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", ReadProperty<String>(TransmissionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidCapacity", ReadProperty<decimal>(FluidCapacityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", ReadProperty<int?>(FluidIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidUnitID", ReadProperty<int?>(FluidUnitIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionSerialNumber", ReadProperty<String>(TransmissionSerialNumberProperty)));
        }

        /// <summary>
        /// Called by Csla.DataPortal to delete a <see cref="AssetTransmission"/> object from the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Self-delete reuses the criteria delete with this object's own ID, so it performs the
            // same concurrency and reference checks.
            DataPortal_Delete(ReadProperty<int>(AssetTransmissionIDProperty));
        }

        /// <summary>
        /// Called by Csla.DataPortal on server when deleting a <see cref="AssetTransmission"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes first, so a row that is missing or changed since it
                // was read fails before the reference count is made.
                CheckConcurrency(criteria);

                //------- check for existing table reference
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetTransmissionID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTransmissionID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTransmissionDelete, this);
                }
            }
        }

        /// <summary>
        /// Checks the database timestamp / concurrency values to see if the record has been modified since data is retrieved.
        /// </summary>
        /// <param name="assetTransmissionID">The Asset Transmission ID.</param>
        private void CheckConcurrency(int assetTransmissionID)
        {
            // The current row is loaded into a separate object so that its checksum can be
            // compared without touching this instance.
            AssetTransmission obj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTransmissionID", assetTransmissionID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            obj = new AssetTransmission(rdr);
                        }
                    }
                }
            }
            if (object.Equals(obj, null))
            {
                // The row no longer exists, for example because another user deleted it.
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTransmission"), this);
            }

            // Any difference between the checksum held here and the one just read means the row
            // changed since it was loaded.
            if (ReadProperty<UInt32>(Crc32Property).Equals(obj.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTransmission"), this);
            }
        }

        /// <summary>
        /// Checks if a <see cref="AssetTransmission"/> object is exists.
        /// </summary>
        /// <param name="assetTransmissionID">The Asset Transmission ID.</param>
        public static bool IsExists(int assetTransmissionID)
        {
            return DataPortal.Execute<AssetTransmissionIsExistsCommand>(new AssetTransmissionIsExistsCommand(assetTransmissionID)).IsExist;
        }

        #region Exist command
        [Serializable()]
        private class AssetTransmissionIsExistsCommand : CommandBase<AssetTransmissionIsExistsCommand>
        {
            #region Attributes

            private readonly int _assetTransmissionID;
            private bool _isExist;

            #endregion Attributes

            #region Properties

            public bool IsExist
            {
                get { return _isExist; }
            }

            #endregion Properties

            #region Constructors

            /// <summary>
            ///  Constructor.
            /// </summary>
            public AssetTransmissionIsExistsCommand(int assetTransmissionID)
            {
                _assetTransmissionID = assetTransmissionID;
            }

            #endregion Constructors

            #region Data Access

            /// <summary>
            /// Called by Csla.DataPortal on server
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTransmissionID", _assetTransmissionID));
                        //check if record exists
                        _isExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            #endregion Data Access
        }

        #endregion Exist command

        #endregion Data Access
    }
}
