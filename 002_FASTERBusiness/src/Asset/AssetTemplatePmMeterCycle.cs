using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetTemplatePmMeterCycle (editable root object).<br/>
    /// This is a generated <see cref="AssetTemplatePmMeterCycle"/> business object.
    /// </summary>
    [Serializable]
    public class AssetTemplatePmMeterCycle : BusinessBase<AssetTemplatePmMeterCycle>
    {
        #region Property Declaration
        /// <summary>
        /// Maintains metadata about <see cref="AssetPmID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));

        /// <summary>
        /// Gets or sets the Asset Pm ID.
        /// </summary>
        /// <value>The Asset Pm ID.</value>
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
        /// Maintains metadata about <see cref="PmLength"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int>("PmLength", "Pm Length"));

        /// <summary>
        /// Gets or sets the Pm Length.
        /// </summary>
        /// <value>The Pm Length.</value>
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
        /// Maintains metadata about <see cref="PmPrevious"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int?>("PmPrevious", "Pm Previous"));

        /// <summary>
        /// Gets or sets the Pm Previous.
        /// </summary>
        /// <value>The Pm Previous.</value>
        public int? PmPrevious
        {
            get
            {
                return GetProperty<int?>(PmPreviousProperty);
            }
            set
            {
                SetProperty<int?>(PmPreviousProperty, value);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetMeterID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));

        /// <summary>
        /// Gets or sets the Asset Meter ID.
        /// </summary>
        /// <value>The Asset Meter ID.</value>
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
        /// Maintains metadata about <see cref="PmNext"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PmNextProperty = RegisterProperty<int?>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int?>("PmNext", "Pm Next"));

        /// <summary>
        /// Gets or sets the Pm Next.
        /// </summary>
        /// <value>The Pm Next.</value>
        public int? PmNext
        {
            get
            {
                return GetProperty<int?>(PmNextProperty);
            }
            set
            {
                SetProperty<int?>(PmNextProperty, value);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MeterDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<string>("MeterDesc", "Meter Description"));

        /// <summary>
        /// Gets the Meter Description.
        /// </summary>
        /// <value>The Meter Description.</value>
        public string MeterDesc
        {
            get
            {
                return GetProperty<string>(MeterDescProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalAssetMeterID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetMeterIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int>("OriginalAssetMeterID", "Original Asset Meter ID"));

        /// <summary>
        /// Gets the Original Asset Meter ID.
        /// </summary>
        /// <value>The Original Asset Meter ID.</value>
        public int OriginalAssetMeterID
        {
            get
            {
                return GetProperty<int>(OriginalAssetMeterIDProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalAssetPmID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetPmIDProperty = RegisterProperty<int>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<int>("OriginalAssetPmID", "Original Asset Pm ID"));

        /// <summary>
        /// Gets the Original Asset Pm ID.
        /// </summary>
        /// <value>The Original Asset Pm ID.</value>
        public int OriginalAssetPmID
        {
            get
            {
                return GetProperty<int>(OriginalAssetPmIDProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetTemplatePmMeterCycle), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        /// <summary>
        /// Gets the Crc32.
        /// </summary>
        /// <value>The Checksum.</value>
        public UInt32 Crc32
        {
            get
            {
                return GetProperty<UInt32>(Crc32Property);
            }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Initialize a new instance of the <see cref="AssetTemplatePmMeterCycle"/> class.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        private AssetTemplatePmMeterCycle()
        { /* Require use of factory methods */
        } 

        /// <summary>
        /// Initialize a new instance of the <see cref="AssetTemplatePmMeterCycle"/> class.
        /// </summary>
        /// <param name="rdr">The NullableDataReader used to set fields.</param>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        internal AssetTemplatePmMeterCycle(NullableDataReader rdr)
        {
            // Rows read from the database are marked old so that saving them runs an update, not
            // an insert.
            MarkOld();

            Fetch(rdr);
        }
        #endregion

        #region Id Value
        protected override object GetIdValue()
        {
            // The identity joins both key parts, for example AssetPmID 5 and AssetMeterID 12 give
            // "5:12", so objects sharing one part stay distinct.
            return string.Format("{0}:{1}", ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));
        }
        #endregion
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can add an object of this type.
        /// </summary>
        /// <returns>true if this instance can add an object of this type; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get an object of this type.
        /// </summary>
        /// <returns>true if this instance can get an object of this type; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete an object of this type.
        /// </summary>
        /// <returns>true if this instance can delete an object of this type; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit an object of this type.
        /// </summary>
        /// <returns>true if this instance can edit an object of this type; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Creates a new <see cref="AssetTemplatePmMeterCycle"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetTemplatePmMeterCycle"/> object.</returns>
        public static AssetTemplatePmMeterCycle NewAssetPmMeterCycle()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePmMeterCycle"));

            return DataPortal.Create<AssetTemplatePmMeterCycle>();
        }

        /// <summary>
        /// Gets a <see cref="AssetTemplatePmMeterCycle"/> object from the underlying database.
        /// </summary>
        /// <param name="assetPmID">The Asset Pm ID - Primary Key.</param>
        /// <param name="assetMeterID">The Asset Meter ID - Primary Key.</param>
        /// <returns>A reference to the fetched <see cref="AssetTemplatePmMeterCycle"/> object.</returns>
        public static AssetTemplatePmMeterCycle GetMeterCycle(int assetPmID, int assetMeterID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplatePmMeterCycle"));

            return DataPortal.Fetch<AssetTemplatePmMeterCycle>(new CriteriaMeter(assetPmID, assetMeterID));
        }

        /// <summary>
        /// Deletes a <see cref="AssetTemplatePmMeterCycle"/> object from the underlying database.
        /// </summary>
        /// <param name="assetPmID">The Asset Pm ID - Primary Key.</param>
        /// <param name="assetMeterID">The Asset Meter ID - Primary Key.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetPmID, int assetMeterID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePmMeterCycle"));

            DataPortal.Delete<AssetTemplatePmMeterCycle>(new CriteriaMeter(assetPmID, assetMeterID));
        }
        #endregion
        #region Save Override

        /// <summary>
        /// Saves this <see cref="AssetTemplatePmMeterCycle"/> object to its underlying database.
        /// </summary>
        /// <exception cref="System.Security.SecurityException">Thrown if the current user does not have permission to perform this action.</exception>
        public new AssetTemplatePmMeterCycle Save()
        {
            // Delete permission is checked first for deleted objects, then add permission for new
            // ones, and edit permission is required for every save.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplatePmMeterCycle"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplatePmMeterCycle"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplatePmMeterCycle"));

            return base.Save();
        }
        #endregion
        #region Data Access

        #region Create
        /// <summary>
        /// Creation runs on the client without a database call; only the object rules are checked.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // check all object rules and property rules
            CheckObjectRules();
        }
        #endregion

        #region Fetch

        private void DataPortal_Fetch(CriteriaMeter criteriaMeter)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaMeter.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", criteriaMeter.AssetMeterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // No matching row is treated as an error, so a fetch never returns an
                            // empty object.
                            throw new DataPortalException(ExceptionResources.AssetPmMeterCycleGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty<int>(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            LoadProperty<int>(PmLengthProperty, rdr.GetInt32("PmMeterLength"));
            LoadProperty<int?>(PmPreviousProperty, rdr.GetNullableInt32("PmMeterPrevious"));
            LoadProperty<int?>(PmNextProperty, rdr.GetNullableInt32("PmMeterNext"));
            LoadProperty<string>(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            // The original key values are captured from the row just loaded, so later edits to
            // AssetPmID or AssetMeterID can be detected by CheckUpdate as a key change.
            LoadProperty<int>(OriginalAssetMeterIDProperty, ReadProperty<int>(AssetMeterIDProperty));
            LoadProperty<int>(OriginalAssetPmIDProperty, ReadProperty<int>(AssetPmIDProperty));
            // The checksum is taken over all loaded fields after they are set, so it must stay the
            // last step. It is the baseline that CheckConcurrency compares against the current
            // database row before an update or delete.
            LoadProperty<UInt32>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }
        #endregion
        #region Insert
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate check runs before the insert command inside the same transaction
                // scope, so an existing key pair raises the entity-exists error instead of a
                // database key violation.
                CheckInsert(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleInsert"))
                {
                    SetValues(ctx, cmd);

                    // The insert must affect rows as required by CheckRowsAffected, otherwise the
                    // error is raised with this object attached.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmMeterCycleNew, this);

                    // The row is read back after a successful insert (next reading and description
                    // included) so that a later update or delete of this same instance passes the
                    // concurrency check.
                    DataPortal_Fetch(new CriteriaMeter(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty)));
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty<int>(AssetMeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty<int?>(PmPreviousProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty<int>(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty<int>(PmLengthProperty)));
            // The next due reading is always derived here as previous reading plus cycle length,
            // so any PmNext value set on the object is never sent. For example, PmPrevious 12000
            // and PmLength 3000 send 15000. When PmPrevious is null, the sum is null and a null
            // next reading is sent.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty<int?>(PmPreviousProperty) + ReadProperty<int>(PmLengthProperty)));
            // The current user name is passed so that the stored procedure can record who made the
            // change.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }
        #endregion
        #region Update

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked against the original key values being read from the
                // database by the current keys. If the keys were edited, the lookup uses the new
                // keys, and it fails with the entity-not-exist error unless a row with those keys
                // already exists.
                CheckConcurrency(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));

                // Runs only after the concurrency check passes, and only re-checks for duplicates
                // when the composite key has changed.
                CheckUpdate(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleUpdate"))
                {
                    SetValues(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmMeterCycleUpdate, this);

                    // The row is read back after the update so that a further save of this
                    // instance compares against the values just written.
                    DataPortal_Fetch(new CriteriaMeter(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty)));
                }
            }
        }
        #endregion
        #region Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // The current key values are used here, so deleting an object whose keys were edited
            // targets the new key pair rather than the loaded one.
            DataPortal_Delete(new CriteriaMeter(ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaMeter criteriaMeter)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Delete is refused if the stored row no longer matches this object's checksum, so
                // changes made by others are not removed unseen.
                CheckConcurrency(criteriaMeter.AssetPmID, criteriaMeter.AssetMeterID);

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteriaMeter.AssetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_assetMeterID", criteriaMeter.AssetMeterID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmMeterCycleDelete, this);
                }
            }
        }
        #endregion
        #endregion

        #region Helpers
        private void CheckConcurrency(int assetPmID, int assetMeterID)
        {
            AssetTemplatePmMeterCycle cur = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", assetMeterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The row is loaded through the reader constructor so that its
                            // checksum is computed the same way as this object's, which keeps the
                            // two values comparable.
                            cur = new AssetTemplatePmMeterCycle(rdr);
                        }
                    }
                }
            }

            // A missing row, for example one deleted by another user, is reported separately from
            // a changed row.
            if (object.Equals(cur, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplatePmMeterCycle"), this);

            // A checksum mismatch means the row in the database changed after this object was
            // loaded, so the save is rejected rather than overwriting that change.
            if (!ReadProperty<UInt32>(Crc32Property).Equals(cur.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplatePmMeterCycle"), this);
        }

        private void CheckInsert(int assetPmID, int assetMeterID)
        {
            bool exists = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", assetMeterID));

                    // Any non-null scalar result counts as existing, whatever its value.
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int assetPmID, int assetMeterID)
        {
            // When neither key part differs from the loaded values, the row is being updated in
            // place and no duplicate check is needed.
            if (Function.GetChangeState(ReadProperty<int>(OriginalAssetPmIDProperty), assetPmID, ReadProperty<int>(OriginalAssetMeterIDProperty), assetMeterID).Equals(ChangeState.None)) return;

            // A changed key must not collide with an existing row, so the same existence check
            // used for inserts is applied to the new key pair.
            CheckInsert(assetPmID, assetMeterID);
        }

        #region CriteriaMeter

        /// <summary>
        /// The criteria.
        /// </summary>
        [Serializable()]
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
        #endregion
    }
}
