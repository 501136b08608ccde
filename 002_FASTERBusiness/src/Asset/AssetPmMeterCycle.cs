namespace FASTER.Business.Asset
{
    using System;
    using System.Data;
    using System.Security.Permissions;

    using Csla;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// BusinessBase class for Asset.
    /// </summary>
    [Serializable()]
    public class AssetPmMeterCycle : BusinessBase<AssetPmMeterCycle>
    {
        #region Field

        /// <summary>
        /// Each instance is keyed by the pair AssetPmID and AssetMeterID. Every stored procedure
        /// gets both, and both can be changed on an existing object, so the loaded pair is also
        /// kept in the Original properties below.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetPmMeterCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(typeof(AssetPmMeterCycle), new PropertyInfo<int>("PmLength", "Pm Length"));
        private static readonly PropertyInfo<int> PmPreviousProperty = RegisterProperty<int>(typeof(AssetPmMeterCycle), new PropertyInfo<int>("PmPrevious", "Pm Previous"));
        private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(typeof(AssetPmMeterCycle), new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));
        private static readonly PropertyInfo<Nullable<int>> PmNextProperty = RegisterProperty<Nullable<int>>(typeof(AssetPmMeterCycle), new PropertyInfo<Nullable<int>>("PmNext", "Pm Next"));
        /// <summary>
        /// Fetch never loads this flag, so a fetched or new object starts with it false and PmNext
        /// is recalculated on save unless the caller sets it.
        /// </summary>
        public  static readonly PropertyInfo<bool> UsePmNextAsIsProperty = RegisterProperty<bool>(c => c.UsePmNextAsIs); 
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(AssetPmMeterCycle), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        /// <summary>
        /// These hold the key values as last loaded or saved. CheckUpdate compares the current keys
        /// against them to decide whether a duplicate check is needed.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetPmIDProperty = RegisterProperty<int>(typeof(AssetPmMeterCycle), new PropertyInfo<int>("OriginalAssetPmID", "Original Asset PmID"));
        private static readonly PropertyInfo<int> OriginalAssetMeterIDProperty = RegisterProperty<int>(typeof(AssetPmMeterCycle), new PropertyInfo<int>("OriginalAssetMeterID", "Original Asset Meter ID"));
        /// <summary>
        /// This is a checksum of the field values, taken after each load and save. CheckConcurrency
        /// compares it with a checksum of the row as it now stands in the database.
        /// </summary>
        [NotUndoable()]
            private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(AssetPmMeterCycle), new PropertyInfo<uint>("Crc32", "Checksum")); 
        
        #endregion // Field

        #region Business Properties and methods

        /// <summary>
        /// Gets or sets the AssetPmID property.
        /// </summary>
        /// <value>The AssetPmID.</value>
        public int AssetPmID
        {
            get
            {
                return GetProperty<int>(AssetPmIDProperty);
            }
            set
            {
                SetProperty<int>(AssetPmIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the PmLength property.
        /// </summary>
        /// <value>The PmLength.</value>
        public int PmLength
        {
            get
            {
                return GetProperty<int>(PmLengthProperty);
            }
            set
            {
                SetProperty<int>(PmLengthProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the PmPrevious property.
        /// </summary>
        /// <value>The PmPrevious.</value>
        public int PmPrevious
        {
            get
            {
                return GetProperty<int>(PmPreviousProperty);
            }
            set
            {
                SetProperty<int>(PmPreviousProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the AssetMeterID property.
        /// </summary>
        /// <value>The AssetMeterID.</value>
        public int AssetMeterID
        {
            get
            {
                return GetProperty<int>(AssetMeterIDProperty);
            }
            set
            {
                SetProperty<int>(AssetMeterIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the PmNext property.
        /// </summary>
        /// <value>The PmNext.</value>
        public Nullable<int> PmNext
        {
            get
            {
                return GetProperty<Nullable<int>>(PmNextProperty);
            }
            set
            {
                SetProperty<Nullable<int>>(PmNextProperty, value);
            }
        }

        /// <summary>
        /// <para>When editing a PM Cycle for a specific Asset Meter, this flag controls Pm Next
        /// resulting in an amended Pm Next reading, instead of a calculated Pm Next reading.</para>
        /// <para>When this flag is true, then any Pm Next reading entered will be honoured, other wise
        /// the calculated value based on Pm Length is used.</para>
        /// </summary>
        public bool UsePmNextAsIs
        {
            get { return GetProperty<bool>(UsePmNextAsIsProperty); }
            set { SetProperty<bool>(UsePmNextAsIsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the MeterDesc property.
        /// </summary>
        /// <value>The MeterDesc.</value>
        public string MeterDesc
        {
            get
            {
                return GetProperty<string>(MeterDescProperty);
            }
            set
            {
                SetProperty<string>(MeterDescProperty, value);
            }
        }

        /// <summary>
        /// This is read-only and is set only in Fetch, DataPortal_Insert and DataPortal_Update.
        /// </summary>
        public int OriginalAssetPmID
        {
            get
            {
                return GetProperty<int>(OriginalAssetPmIDProperty);
            }
        }

        public int OriginalAssetMeterID
        {
            get
            {
                return GetProperty<int>(OriginalAssetMeterIDProperty);
            }
        }

        /// <summary>
        /// This read-only snapshot is used for optimistic concurrency. It stays zero until the
        /// object has been loaded or saved.
        /// </summary>
        public uint Crc32
        {
            get
            {
                return GetProperty<uint>(Crc32Property);
            }
        }

        #endregion // Business Properties and methods

        #region Constructors

        private AssetPmMeterCycle()
        {
            /* Force use of factory method */
        }

        
        /// <summary>
        /// CheckConcurrency uses this to build a copy from an open reader. MarkOld runs first so
        /// the copy counts as an existing object, and Fetch then computes its checksum the same way
        /// as for this instance.
        /// </summary>
        internal AssetPmMeterCycle(NullableDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
        }

        #endregion // Constructors
        
        #region Overridden methods

        /// <summary>
        /// Returns ID value for the object.
        /// </summary>
        /// <returns>The identity of the object.</returns>
        protected override object GetIdValue()
        {
            // The identity is a composite string; for example, AssetPmID 12 and AssetMeterID 3
            // give "12:3".
            return string.Format("{0}:{1}",
                ReadProperty<int>(AssetPmIDProperty),
                ReadProperty<int>(AssetMeterIDProperty));
        }
        #endregion // Overridden methods

        #region Authorization

        /// <summary>
        /// Determines whether we can add this object.
        /// </summary>
        /// <returns><c>true</c> if this instance [can add object]; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetCycleEdit);
        }

        /// <summary>
        /// Determines whether can this instance get object.
        /// </summary>
        /// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetCycleView);
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns><c>true</c> if this instance can delete object; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetCycleDelete);
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit object; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            // Add and edit check the same permission, so any user who can add can also update.
            return AssetPermission.Check(AssetPerm.AssetCycleEdit);
        }

        #endregion // Authorization

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetPmMeterCycle"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetPmMeterCycle"/> object.</returns>
        public static AssetPmMeterCycle NewAssetPmMeterCycle()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmMeterCycle"));

            return DataPortal.Create<AssetPmMeterCycle>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AssetPmMeterCycle"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetPmMeterCycle"/> object.</returns>
        public static AssetPmMeterCycle GetMeterCycle(int assetPmID, int assetMeterID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmMeterCycle"));

            return DataPortal.Fetch<AssetPmMeterCycle>(new CriteriaMeter(
                                                   assetPmID, assetMeterID));
        }
        
        /// <summary>
        /// Factory method. Deletes a <see cref="AssetPmMeterCycle"/> object, based on given parameters.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID, int assetMeterID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPmMeterCycle"));

            // The Obsolete attribute has its error flag set, so every call to this method fails to
            // compile.
            DataPortal.Delete<AssetPmMeterCycle>(new CriteriaMeter(assetPmID, assetMeterID));
        }

        #endregion // Factory Methods

        #region Save override

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns>
        /// A reference to the updated <see cref="AssetPmMeterCycle"/> object.
        /// </returns>
        public AssetPmMeterCycle Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetPmMeterCycle"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmMeterCycle"));

            // Every save needs edit permission as well. A deletion therefore requires both delete
            // and edit rights, while an insert needs only the edit right, because add and edit
            // check the same permission.
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetPmMeterCycle"));

            return base.Save();
        }
        
        #endregion // Save override

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side. There is no database work, so a new object
        /// starts with zero keys, a null PmNext and a zero checksum.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="AssetPmMeterCycle"/> object, based on given criteria.
        /// </summary>
        /// <param name="criteriaMeter">The criteria meter.</param>
        private void DataPortal_Fetch(CriteriaMeter criteriaMeter)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetPmID", criteriaMeter.AssetPmID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetMeterID", criteriaMeter.AssetMeterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true) ))
                    {
                        // Only the first row is used. When there is no row, the pair does not
                        // exist and the fetch fails.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetPmMeterCycleGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="AssetPmMeterCycle"/> object from the database.
        /// </summary>
        /// <param name="rdr">The values of the object to be used to populate this object.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty<int>(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            // The column names differ from the property names for length, previous and next.
            LoadProperty<int>(PmLengthProperty, rdr.GetInt32("PmMeterLength"));
            LoadProperty<int>(PmPreviousProperty, rdr.GetInt32("PmMeterPrevious"));
            // PmNext may be null in the database and stays null here.
            LoadProperty<Nullable<int>>(PmNextProperty, rdr.GetNullableInt32("PmMeterNext"));
            LoadProperty<string>(MeterDescProperty, rdr.GetString("MeterDesc"));
            // This must follow the key loads above, because it copies the keys just read.
            LoadProperty<int>(OriginalAssetPmIDProperty, ReadProperty<int>(AssetPmIDProperty));
            LoadProperty<int>(OriginalAssetMeterIDProperty, ReadProperty<int>(AssetMeterIDProperty));
            // The checksum is computed last so it covers every value loaded above.
            // CheckConcurrency relies on both sides computing it at this same point.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Saves a new <see cref="AssetPmMeterCycle"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The insert is rejected with EntityExist when the key pair is already stored.
                // This check opens its own connection manager.
                CheckInsert(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleInsert"))
                {
                    SetValues(cm, cmd);

                    // Get new values
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.AssetPmMeterCycleNew, this);

                    // The original keys and checksum are refreshed so a later update or delete of
                    // this same instance compares against what was just written.
                    LoadProperty<int>(OriginalAssetPmIDProperty, ReadProperty<int>(AssetPmIDProperty));
                    LoadProperty<int>(OriginalAssetMeterIDProperty, ReadProperty<int>(AssetMeterIDProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty<int>(AssetMeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty<int>(PmPreviousProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty<int>(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty<int>(PmLengthProperty)));
            // PmNext is sent as entered only when UsePmNextAsIs is true and a value is present.
            // Otherwise it is PmPrevious plus PmLength; for example, 5000 + 250 sends 5250. A true
            // flag with a null PmNext also falls back to the calculated value.
            if (ReadProperty<bool>(UsePmNextAsIsProperty) && ReadProperty<int?>(PmNextProperty) != null)
                cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty<int?>(PmNextProperty)));
            else
                cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty<int>(PmPreviousProperty) + ReadProperty<int>(PmLengthProperty)));
            // The current user name is passed on every insert, update and delete.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Saves an existing <see cref="AssetPmMeterCycle"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the key check, so a stale object fails with a
                // concurrency error even when its new keys also collide.
                CheckConcurrency(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));
                // This looks for an existing row at the new pair only when a key has changed.
                CheckUpdate(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleUpdate"))
                {
                    SetValues(cm, cmd);

                    // Get new values
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.AssetPmMeterCycleUpdate,this);

                    // As after an insert, later saves of this instance compare against these
                    // refreshed values.
                    LoadProperty<int>(OriginalAssetPmIDProperty, ReadProperty<int>(AssetPmIDProperty));
                    LoadProperty<int>(OriginalAssetMeterIDProperty, ReadProperty<int>(AssetMeterIDProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Self deletes the <see cref="AssetPmMeterCycle"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // The delete uses the current key values, not the Original ones.
            DataPortal_Delete(
                new CriteriaMeter(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty)));
        }

        /// <summary>
        /// Deletes the <see cref="AssetPmMeterCycle"/> object from database.
        /// </summary>
        /// <param name="criteriaMeter">The criteria meter.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaMeter criteriaMeter)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The delete fails before running when the row is gone or its checksum no longer
                // matches this instance.
                CheckConcurrency(criteriaMeter.AssetPmID, criteriaMeter.AssetMeterID);

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetPmID", criteriaMeter.AssetPmID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetMeterID", criteriaMeter.AssetMeterID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.AssetPmMeterCycleDelete, this);
                }
            }
        }


        #endregion // Data Access

        #region Supporting Method
                        
        /// <summary>
        /// Checks the insert statement.
        /// </summary>
        /// <param name="assetPmID">The Field assetPmID.</param>
        /// <param name="assetMeterID">The Field assetMeterID.</param>
        private void CheckInsert(int assetPmID, int assetMeterID)
        {
            bool checkObjectExist = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleIsExists"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetMeterID", assetMeterID));

                    // Any non-null scalar counts as an existing row; a null result lets the caller
                    // continue.
                    checkObjectExist = (!object.Equals(cmd.ExecuteScalar(), null));
                }
            }

            if (checkObjectExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Throws a new concurrency exception.
        /// </summary>
        /// <param name="assetPmID">Asset Pm ID.</param>
        /// <param name="assetMeterID">Asset Meter ID.</param>
        private void CheckConcurrency(int assetPmID, int assetMeterID)
        {
            // The row is re-read by the given keys and a second instance is built from it, so the
            // checksum is computed the same way on both sides.
            AssetPmMeterCycle assetPmMeterCycle = null;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetMeterID", assetMeterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            assetPmMeterCycle = new AssetPmMeterCycle(rdr);
                        }
                    }
                }
            }

            // A missing row at these keys is reported as EntityNotExist, not as a concurrency
            // conflict.
            if (object.Equals(assetPmMeterCycle, null))
            {
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "AssetPmMeterCycle"), this);
            }
            else
            {
                // Any difference between this instance's checksum and the stored row's checksum
                // means the row changed since the last load or save, and the operation is refused.
                if (!ReadProperty<uint>(Crc32Property).Equals(assetPmMeterCycle.Crc32))
                {
                    throw new DataPortalException(
                        string.Format(StringResources.ConcurrencyException, "AssetPmMeterCycle"), this);
                }
            }
        }

        /// <summary>
        /// Checks the update.
        /// </summary>
        /// <param name="assetPmID">The Field assetPmID.</param>
        /// <param name="assetMeterID">The Field assetMeterID.</param>
        private void CheckUpdate(int assetPmID, int assetMeterID)
        {
            // With the keys unchanged the row would match itself, so the duplicate check is
            // skipped.
            if (Function.GetChangeState(
                ReadProperty<int>(OriginalAssetPmIDProperty), assetPmID,
                ReadProperty<int>(OriginalAssetMeterIDProperty), assetMeterID) == ChangeState.NoChange)
            {
                // No Key value changes
                return;
            }

            CheckInsert(assetPmID, assetMeterID);
        }

        #endregion // Supporting Method

        #region Child Class

        /// <summary>
        /// The class is serializable because it is passed through the data portal as fetch and
        /// delete criteria.
        /// </summary>
        [Serializable]
        private class CriteriaMeter
        {
            private readonly int _assetPmID;
            private readonly int _assetMeterID;

            public int AssetPmID
            {
                get { return _assetPmID; }
            }
            public int AssetMeterID
            {
                get { return _assetMeterID; }
            }

            public CriteriaMeter(int assetPmID, int assetMeterID)
            {
                _assetPmID = assetPmID;
                _assetMeterID = assetMeterID;
            }
        } 

        #endregion
    }
}
