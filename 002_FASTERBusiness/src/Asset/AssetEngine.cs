using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Represents asset engine object.
    /// </summary>
    [Serializable]
    public class AssetEngine : BusinessBase<AssetEngine>
    {
        #region Business Methods

        /// <summary>
        /// Defines crc32 property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Defines asset engine id property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetEngineIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetEngineID", "Asset Engine ID"));

        /// <summary>
        /// Defines asset id property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// Defines engine location id property.
        /// </summary>
        private static readonly PropertyInfo<int?> EngineLocationIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("EngineLocationID", "Engine Location ID"));

        /// <summary>
        /// Defines engine id property.
        /// </summary>
        private static readonly PropertyInfo<int> EngineIDProperty = RegisterProperty<int>(new PropertyInfo<int>("EngineID", "Engine ID"));

        /// <summary>
        /// Defines engine serial number property.
        /// </summary>
        private static readonly PropertyInfo<string> EngineSerialNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("EngineSerialNumber", "Engine Serial Number"));

        /// <summary>
        /// Defines oil capacity property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OilCapacityProperty = RegisterProperty<decimal>(p => p.OilCapacity, "Oil Capacity", 0.00M);

        /// <summary>
        /// Defines oil id property.
        /// </summary>
        private static readonly PropertyInfo<int?> OilIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("OilID", "Oil ID"));

        /// <summary>
        /// Defines oil unit id property.
        /// </summary>
        private static readonly PropertyInfo<int?> OilUnitIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("OilUnitID", "Oil Unit ID"));

        /// <summary>
        /// Defines engine property.
        /// </summary>
        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(new PropertyInfo<string>("Engine", "Engine"));

        /// <summary>
        /// Defines engine location property.
        /// </summary>
        private static readonly PropertyInfo<string> EngineLocationProperty = RegisterProperty<string>(new PropertyInfo<string>("EngineLocation", "Engine Location"));

        /// <summary>
        /// Defines oil property.
        /// </summary>
        private static readonly PropertyInfo<string> OilProperty = RegisterProperty<string>(new PropertyInfo<string>("Oil", "Oil"));

        /// <summary>
        /// Defines unit measure property.
        /// </summary>
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        /// <summary>
        /// Gets the crc32 value.
        /// </summary>
        /// <value>The crc32 value.</value>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        /// <summary>
        /// Gets asset engine id value.
        /// </summary>
        /// <value>The asset engine id value.</value>
        public int AssetEngineID
        {
            get
            {
                return GetProperty(AssetEngineIDProperty);
            }
        }
        
        /// <summary>
        /// Gets or sets asset id value.
        /// </summary>
        /// <value>The asset id value.</value>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets engine location id value.
        /// </summary>
        /// <value>The engine location id value.</value>
        public int? EngineLocationID
        {
            get
            {
                return GetProperty(EngineLocationIDProperty);
            }
            set
            {
                SetProperty(EngineLocationIDProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets engine id value.
        /// </summary>
        /// <value>The engine id value.</value>
        public int EngineID
        {
            get
            {
                return GetProperty(EngineIDProperty);
            }
            set
            {
                SetProperty(EngineIDProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets engine serial number value.
        /// </summary>
        /// <value>The engine serial number value.</value>
        public string EngineSerialNumber
        {
            get
            {
                return GetProperty(EngineSerialNumberProperty);
            }
            set
            {
                SetProperty(EngineSerialNumberProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets oil capacity value.
        /// </summary>
        /// <value>The oil capacity value.</value>
        public decimal OilCapacity
        {
            get
            {
                return GetProperty(OilCapacityProperty);
            }
            set
            {
                SetProperty(OilCapacityProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets oil id value.
        /// </summary>
        /// <value>The oil id value.</value>
        public int? OilID
        {
            get
            {
                return GetProperty(OilIDProperty);
            }
            set
            {
                SetProperty(OilIDProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets oil unit id value.
        /// </summary>
        /// <value>The oil unit id value.</value>
        public int? OilUnitID
        {
            get
            {
                return GetProperty(OilUnitIDProperty);
            }
            set
            {
                SetProperty(OilUnitIDProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets engine value.
        /// </summary>
        /// <value>The engine value.</value>
        public string Engine
        {
            get
            {
                return GetProperty(EngineProperty);
            }
            set
            {
                SetProperty(EngineProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets engine location value.
        /// </summary>
        /// <value>The engine location value.</value>
        public string EngineLocation
        {
            get
            {
                return GetProperty(EngineLocationProperty);
            }
            set
            {
                SetProperty(EngineLocationProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets oil value.
        /// </summary>
        /// <value>The oil value.</value>
        public string Oil
        {
            get
            {
                return GetProperty(OilProperty);
            }
            set
            {
                SetProperty(OilProperty, value);
            }
        }
        
        /// <summary>
        /// Gets or sets unit measure value.
        /// </summary>
        /// <value>The unit measure value.</value>
        public string UnitMeasure
        {
            get
            {
                return GetProperty(UnitMeasureProperty);
            }
            set
            {
                SetProperty(UnitMeasureProperty, value);
            }
        }

        /// <summary>
        /// Returns a key value.
        /// </summary>
        /// <returns>A object that represents the get key value.
        /// </returns>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetEngineIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Checks if the user can add object.
        /// </summary>
        /// <returns>True or false.</returns>
        public static bool CanAddObject()
        {
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetEngineAdd);
        }

        /// <summary>
        /// Checks if the user can get object.
        /// </summary>
        /// <returns>True or false.</returns>
        public static bool CanGetObject()
        {
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetEngineView);
        }

        /// <summary>
        /// Checks if the user can delete object.
        /// </summary>
        /// <returns>True or false.</returns>
        public static bool CanDeleteObject()
        {
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetEngineDelete);
        }

        /// <summary>
        /// Checks if the user can edit object.
        /// </summary>
        /// <returns>True or false.</returns>
        public static bool CanEditObject()
        {
            // Edit permission is granted by the add permission, not a separate edit permission.
            return FASTER.Application.Security.AssetPermission.Check(FASTER.Application.Security.AssetPerm.AssetEngineAdd);
        }

        #endregion

        /// <summary>
        /// Save data.
        /// </summary>
        /// <returns>Reference to AssetEngine.</returns>
        public AssetEngine Save()
        {
            // A deleted object must also pass the edit check below, so deleting requires both the
            // delete and the edit permission.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetEngine"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetEngine"));
            }

            // This check runs for new, existing and deleted objects alike; editing uses the same
            // permission as adding.
            if (!CanEditObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetEngine"));
            }

            return base.Save();
        }
        #region Factory Methods

        /// <summary>
        /// Checks if the user can add the object and if so creates a new asset engine.
        /// </summary>
        /// <returns>The created asset engine.</returns>
        public static AssetEngine NewAssetEngine()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetEngine"));
            }

            return DataPortal.Create<AssetEngine>();
        }

        /// <summary>
        /// Checks if the user can get the object and if so returns an asset engine.
        /// </summary>
        /// <param name="assetEngineID">The asset engine id.</param>
        /// <returns>A reference to the asset engine.</returns>
        public static AssetEngine Get(int assetEngineID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetEngine"));
            }

            return DataPortal.Fetch<AssetEngine>(assetEngineID); 
        }

        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetEngineID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetEngine"));
            }

            DataPortal.Delete<AssetEngine>(new SingleCriteria<AssetEngine, int>(assetEngineID));
        }

        private AssetEngine()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Used when reading rows for a list or a concurrency check; marking the object old makes a
        /// later save run an update rather than an insert.
        /// </summary>
        internal AssetEngine(NullableDataReader rdr)
        {
            // Mark as an old (not new) object
            MarkOld();

            // Load the object with the datareader containing the data
            Fetch(rdr);
        }
        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// Called by CSLA.Net to implement object initialization.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Call Business rules
            CheckObjectRules();
        }

        /// <summary>
        /// Assigns values to business object from a data reader.
        /// </summary>
        /// <param name="criteria">The asset engine id.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineGet"))
                {        
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetEngineID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
                    {
                        // An id with no row raises an error instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // Raised with this instance attached so the caller can see which
                            // object failed to load.
                            throw new DataPortalException(ExceptionResources.AssetEngineGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetch data.
        /// </summary>
        /// <param name="rdr">Reference to the reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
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

            // Load crc32 value
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Called by CSLA.Net to insert the business object.
        /// </summary>
        [Transactional(TransactionalTypes.EnterpriseServices)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineInsert"))
                {
                    // Set values
                    SetValues(cm, cmd);

                    // Added assetEngineID as an out parameter                             
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_AssetEngineID", DbType.Int32));
                    // The update and insert both require at least one affected row; zero rows
                    // raises the given resource message as an error.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry: true), true, ExceptionResources.AssetEngineNew, this);

                    // Load asset engine id
                    LoadProperty(AssetEngineIDProperty, (int)cmd.Parameters["@p_AssetEngineID"].Value);

                    // Load crc32 value
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Called by CSLA.Net to update the business object.
        /// </summary>
        [Transactional(TransactionalTypes.EnterpriseServices)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Check concurrency of the given id, it will throw exception if
                // error
                CheckConcurrency(ReadProperty(AssetEngineIDProperty));

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineUpdate"))
                {
                    // Set values
                    SetValues(cm, cmd);

                    // The id is added after SetValues because the update identifies the row by it,
                    // while insert receives it as an output instead.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetEngineID", ReadProperty(AssetEngineIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry: true), true, ExceptionResources.AssetEngineUpdate, this);

                    // Load crc32 value
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; the display-only name fields (Engine, EngineLocation, Oil,
        /// UnitMeasure) are never sent and come only from the fetch.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineLocationID", ReadProperty(EngineLocationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineID", ReadProperty(EngineIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EngineSerialNumber", ReadProperty(EngineSerialNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OilCapacity", ReadProperty(OilCapacityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", ReadProperty(OilIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OilUnitID", ReadProperty(OilUnitIDProperty)));
        }

        /// <summary>
        /// Called by CSLA.Net to delete the business object.
        /// </summary>
        [Transactional(TransactionalTypes.EnterpriseServices)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the id this instance holds, going through the same concurrency and
            // reference checks as a delete by id.
            DataPortal_Delete(ReadProperty(AssetEngineIDProperty));
        }

        /// <summary>
        /// Criteria criteria for deleting the object.
        /// </summary>
        /// <param name="criteria">The asset engine id.</param>
        [Transactional(TransactionalTypes.EnterpriseServices)]
        private void DataPortal_Delete(int criteria)
        { 
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {           
                // Check concurrency
                CheckConcurrency(criteria);

                // Check for foreign key
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetEngineID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineDelete"))
                {
                    // Pass values in
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetEngineID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(enableDeadlockRetry: true), true, ExceptionResources.AssetEngineDelete, this);
                }
            }
        }

        private void CheckConcurrency(int assetEngineID)
        {
            // Stays null when the stored procedure returns no row for this id.
            AssetEngine temp = null;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetEngineGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetEngineID", assetEngineID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))
                    {
                        if (rdr.Read())
                        {
                            // Building through the reader constructor computes the stored row's
                            // checksum the same way Fetch does, so the two values can be compared
                            // directly.
                            temp = new AssetEngine(rdr);
                        }
                    }
                }
            }

            // No row came back for this id, so the record was deleted by someone else since this
            // object was loaded.
            if (object.Equals(temp, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetEngine"), this);
            }

            // The checksum taken when this object was loaded or last saved must match one freshly
            // computed from the stored row; any difference means someone else changed the record
            // in between, so the save is refused rather than overwriting their edit.
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetEngine"), this);
            }
        }
        #endregion // Data Access

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // An engine id below 1 is treated as unset, so a new object with the default of zero
            // is invalid until an engine is chosen.
            BusinessRules.AddRule(new MinValue<int>(EngineIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(EngineSerialNumberProperty, 25));
            // Capacity is limited to 999.99 to fit its stored precision; for example 1000.00 is
            // rejected.
            BusinessRules.AddRule(new MaxValue<decimal>(OilCapacityProperty, 999.99M));    
        }
    }
}
