using System;
using System.Security;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Class that represent Tire tab in Asset Setup
    /// </summary>
    [Serializable]
    public class AssetTire : Csla.BusinessBase<AssetTire>
    {
        #region | Properties |

        private static readonly Csla.PropertyInfo<int> AssetTireIDProperty = RegisterProperty<int>(typeof(AssetTire), new Csla.PropertyInfo<int>("AssetTireID", "Asset Tire ID"));
        private static readonly Csla.PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTire), new Csla.PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly Csla.PropertyInfo<int> TireIDProperty = RegisterProperty<int>(typeof(AssetTire), new Csla.PropertyInfo<int>("TireID", "Tire ID"));
        private static readonly Csla.PropertyInfo<Int32?> TirePositionIDProperty = RegisterProperty<Int32?>(typeof(AssetTire), new Csla.PropertyInfo<Int32?>("TirePositionID", "Tire Position ID"));
        private static readonly Csla.PropertyInfo<Int32?> AirPressureProperty = RegisterProperty<Int32?>(typeof(AssetTire), new Csla.PropertyInfo<Int32?>("AirPressure", "Air Pressure"));
        private static readonly Csla.PropertyInfo<Int32?> AirPressureUnitIDProperty = RegisterProperty<Int32?>(typeof(AssetTire), new Csla.PropertyInfo<Int32?>("AirPressureUnitID", "Air Pressure Unit ID"));
        private static readonly Csla.PropertyInfo<string> TireSerialNumberProperty = RegisterProperty<string>(typeof(AssetTire), new Csla.PropertyInfo<string>("TireSerialNumber", "Tire Serial Number"));
        private static readonly Csla.PropertyInfo<decimal> TreadDepthProperty = RegisterProperty<decimal>(typeof(AssetTire), new Csla.PropertyInfo<decimal>("TreadDepth", "Tread Depth"));
        private static readonly Csla.PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(AssetTire), new Csla.PropertyInfo<string>("TirePosition", "Tire Position"));
        private static readonly Csla.PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTire), new Csla.PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        private static readonly Csla.PropertyInfo<string> TireProperty = RegisterProperty<string>(typeof(AssetTire), new Csla.PropertyInfo<string>("Tire", "Tire"));

        /// <summary>
        /// The checksum is excluded from undo, so cancelling edits does not roll it back to an
        /// older value that would then fail the concurrency check.
        /// </summary>
        [Csla.NotUndoable()]
        private static readonly Csla.PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetTire), new Csla.PropertyInfo<UInt32>("Crc32", "Checksum"));

        /// <summary>
        /// Asset Tire ID
        /// </summary>
        public int AssetTireID
        {
            // Read-only because the key is assigned by the database on insert.
            get { return GetProperty(AssetTireIDProperty); }
        }

        /// <summary>
        /// Asset ID
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Tire ID
        /// </summary>
        public int TireID
        {
            get { return GetProperty(TireIDProperty); }
            set { SetProperty(TireIDProperty, value); }
        }

        /// <summary>
        /// Tire Position ID
        /// </summary>
        public Int32? TirePositionID
        {
            get { return GetProperty(TirePositionIDProperty); }
            set { SetProperty(TirePositionIDProperty, value); }
        }

        /// <summary>
        /// Air Pressure
        /// </summary>
        public Int32? AirPressure
        {
            get { return GetProperty(AirPressureProperty); }
            set { SetProperty(AirPressureProperty, value); }
        }

        /// <summary>
        /// Air Pressure Unit ID
        /// </summary>
        public Int32? AirPressureUnitID
        {
            get { return GetProperty(AirPressureUnitIDProperty); }
            set { SetProperty(AirPressureUnitIDProperty, value); }
        }

        /// <summary>
        /// Tire Serial Number
        /// </summary>
        public string TireSerialNumber
        {
            get { return GetProperty(TireSerialNumberProperty); }
            set { SetProperty(TireSerialNumberProperty, value); }
        }

        /// <summary>
        /// Tread Depth
        /// </summary>
        public decimal TreadDepth
        {
            get { return GetProperty(TreadDepthProperty); }
            set { SetProperty(TreadDepthProperty, value); }
        }

        /// <summary>
        /// Tire Position
        /// </summary>
        public string TirePosition
        {
            get { return GetProperty(TirePositionProperty); }
            set { SetProperty(TirePositionProperty, value); }
        }

        /// <summary>
        /// Unit Measure
        /// </summary>
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
            set { SetProperty(UnitMeasureProperty, value); }
        }

        /// <summary>
        /// Tire
        /// </summary>
        public string Tire
        {
            get { return GetProperty(TireProperty); }
            set { SetProperty(TireProperty, value); }
        }

        /// <summary>
        /// CRC32
        /// </summary>
        public UInt32 Crc32
        {
            // Read-only; set only when loading, inserting or updating, never by callers.
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region | Rule |

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // TireID must be at least 1; the default 0 of a new object therefore fails this rule.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(TireIDProperty, 1));

            // Air pressure may be at most 999; a null pressure is not range-checked.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(AirPressureProperty, 999));

            // The serial number is limited to 25 characters.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(TireSerialNumberProperty, 25));
            // Tread depth may be at most 999.99999, which allows five decimal places.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(TreadDepthProperty, 999.99999m));
        }

        #endregion

        #region | Constructor |

        /// <summary>
        /// Private so that instances are created only through the factory methods and the data
        /// portal.
        /// </summary>
        private AssetTire() { }

        /// <summary>
        /// Used by CheckConcurrency to build a throwaway copy from an open reader positioned on a
        /// row; it does not check permissions.
        /// </summary>
        internal AssetTire(NullableDataReader rdr)
        {
            // Marking the object old before loading means it is treated as an existing row, and a
            // save on it would run an update rather than an insert.
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        /// <summary>
        /// The database key is used as the object's identity, so all new objects share the value 0
        /// until they are inserted.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetTireIDProperty);
        }

        #region | Authorisation |

        /// <summary>
        /// Gets a value indicating whether the current user has permission to add a new AssetTire.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user can add a new AssetTire; otherwise, <c>false</c>.
        /// </value>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AddTire);
        }

        /// <summary>
        /// Gets a value indicating whether the current user has permission to get an existing AssetTire.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user can get an existing AssetTire; otherwise, <c>false</c>.
        /// </value>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.ReadTire);
        }

        /// <summary>
        /// Gets a value indicating whether the current user has permission to delete an AssetTire.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user can delete an AssetTire; otherwise, <c>false</c>.
        /// </value>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.DeleteTire);
        }

        /// <summary>
        /// Gets a value indicating whether the current user has permission to edit an AssetTire.
        /// </summary>
        /// <value>
        /// <c>true</c> if the user can edit an AssetTire; otherwise, <c>false</c>.
        /// </value>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AddTire);
        }

        #endregion

        #region | Factory Methods |
        /// <summary>
        /// Creates a new instance of a AssetTire object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetTire"/>.</returns>
        public static AssetTire NewAssetTires()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTire"));
            }

            return Csla.DataPortal.Create<AssetTire>();
        }

        /// <summary>
        /// Gets an instance of an AssetTire based on the specified parameter criteria.
        /// </summary>
        /// <param name="assetTireID">Asset Tire ID</param>
        /// <returns>A reference to the fetched <see cref="AssetTire"/>.</returns>
        public static AssetTire Get(int assetTireID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTire"));
            }

            return Csla.DataPortal.Fetch<AssetTire>(assetTireID);
        }

        /// <summary>
        /// Deletes an instance of an AssetTire based on the specified parameter criteria.
        /// </summary>
        /// <param name="assetTireID">Asset Tire ID</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetTireID)
        {
            if (!CanDeleteObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTire"));
            }

            Csla.DataPortal.Delete<AssetTire>(new Csla.SingleCriteria<AssetTire, int>(assetTireID));
        }

        /// <summary>
        /// Saves any changes made to this AssetTire.
        /// </summary>
        public new AssetTire Save()
        {
            // Checks run in order deleted, new, then edit, so a deleted object needs only delete
            // permission and a new one needs only add permission.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTire"));
            }
            else if (!IsDeleted && IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTire"));
            }
            else if (!IsDeleted && !IsNew && !CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTire"));
            }

            return base.Save();
        }

        #endregion

        #region | DataPortal |

        /// <summary>
        /// Occurs when [DataPortal_Create] is fired.
        /// </summary>
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        ///  Occurs when [DataPortal_Fetch] is fired.
        /// </summary>
        /// <param name="criteria">Asset Tire ID</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an empty result means the ID does not exist
                        // and raises a DataPortalException instead of returning an empty object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new Csla.DataPortalException(ExceptionResources.AssetTireGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by stored procedure when fetching object.
        /// </summary>
        /// <param name="rdr">Simple collection of name/value pairs</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetTireIDProperty, rdr.GetInt32("AssetTireID"));
            LoadProperty(TirePositionIDProperty, rdr.GetNullableInt32("TirePositionID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AirPressureProperty, rdr.GetNullableInt32("AirPressure"));
            LoadProperty(AirPressureUnitIDProperty, rdr.GetNullableInt32("AirPressureUnitID"));
            LoadProperty(TireIDProperty, rdr.GetInt32("TireID"));
            LoadProperty(TireSerialNumberProperty, rdr.GetNullableString("TireSerialNumber"));
            LoadProperty(TreadDepthProperty, rdr.GetDecimal("TreadDepth"));
            LoadProperty(TirePositionProperty,rdr.GetNullableString("TirePosition"));
            LoadProperty(UnitMeasureProperty,rdr.GetNullableString("UnitMeasure"));
            LoadProperty(TireProperty,rdr.GetString("Tire"));
            // The checksum is taken only after every field above is loaded, so it covers the full
            // state as read; CheckConcurrency later depends on this value matching a fresh read of
            // an unchanged row.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        ///  Occurs when [DataPortal_Insert] is fired.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireInsert"))
                {
                    SetValues(ctx, cmd);
                    // The output parameter is added after SetValues and carries back the key the
                    // database assigns to the new row.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetTireID", DbType.Int32));
                    // The insert must affect rows or the ExceptionResources.AssetTireNew error is
                    // raised; only after that is the output ID read, so a failed insert never
                    // loads an ID.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetTireNew, this);
                    // The output value is cast straight to int, so the procedure must always set
                    // it on success.
                    LoadProperty(AssetTireIDProperty, (int)cmd.Parameters["@p_AssetTireID"].Value);
                    // The checksum is refreshed after the new ID is loaded, so a later update
                    // compares against the state just written rather than the empty state of a new
                    // object.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets values for Update and Insert
        /// </summary>
        /// <param name="ctx">Consolidate connection manager parameter</param>
        /// <param name="cmd">Command object to which we are adding parameters</param>     
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Nullable properties are passed as they stand, so a null position, pressure or unit
            // is sent as a null value.
            cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", ReadProperty(TirePositionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AirPressure", ReadProperty(AirPressureProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AirPressureUnitID", ReadProperty(AirPressureUnitIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", ReadProperty(TireIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TireSerialNumber", ReadProperty(TireSerialNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TreadDepth", ReadProperty(TreadDepthProperty)));
        }

        /// <summary>
        ///  Occurs when [DataPortal_Update] is fired.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The stored row is re-read and its checksum compared with the one taken at fetch
                // or last save, so a change made by someone else since then raises a concurrency
                // error instead of being overwritten.
                CheckConcurrency(ReadProperty(AssetTireIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireUpdate"))
                {
                    SetValues(ctx, cmd);
                    // The ID is an input here, identifying the row to change, unlike the output
                    // parameter used by insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", ReadProperty(AssetTireIDProperty)));
                    // No affected rows raises the ExceptionResources.AssetTireUpdate error, and
                    // the checksum below is not refreshed.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetTireUpdate, this);
                    // Refreshing the checksum after a successful update keeps the next save from
                    // failing its concurrency check against the row this save just wrote.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }
        /// <summary>
        ///  Occurs when [DataPortal_DeleteSelf] is fired.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting an object in place goes through the same path as deleting by ID, with the
            // same concurrency and reference checks.
            DataPortal_Delete(ReadProperty(AssetTireIDProperty));
        }

        /// <summary>
        ///  Occurs when [DataPortal_Delete] is fired.
        /// </summary>       
        /// <param name="criteria">AssetTire ID</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the reference count and the delete, so a stale
                // copy cannot delete a row that others have changed.
                CheckConcurrency(criteria);

                // Deletion is refused while any other record still refers to this AssetTireID; a
                // count of zero is the only case that reaches the delete procedure.
                int relationshipCount = ForeignKeyInfoList.GetForeignKeyCount("AssetTireID", criteria);

                if (relationshipCount > 0)
                {
                    throw new Csla.DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", criteria));
                    // No affected rows raises the ExceptionResources.AssetTireDelete error.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetTireDelete, this);
                }
            }
        }

        /// <summary>
        /// Check concurrency
        /// </summary>
        /// <param name="assetTireID">AssetTire ID</param>
        private void CheckConcurrency(int assetTireID)
        {
            // Builds a second AssetTire from the current database row through the internal
            // constructor, so its Crc32 is computed by the same Fetch code as this object's and
            // the two can be compared directly.
            AssetTire tempAssetTire = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", assetTireID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            tempAssetTire = new AssetTire(rdr);
                        }
                    }
                }
            }

            // No row means the entry was deleted since it was loaded; this is reported as a
            // missing entity rather than as a concurrency conflict.
            if (object.Equals(tempAssetTire,null))
            {
                throw new Csla.DataPortalException(String.Format(StringResources.EntityNotExist, "AssetTire"), this);
            }
            else if (ReadProperty(Crc32Property).Equals(tempAssetTire.Crc32).Equals(false))
            {
                throw new Csla.DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetTire"), this);
            }
        }

        #endregion

        #region | IsExists |

        /// <summary>
        /// Command class used for AssetTireIsExists
        /// </summary>
        [Serializable()]
        private class AssetTireIsExistsCommand : Csla.CommandBase<AssetTireIsExistsCommand>
        {
            private readonly int _assetTireID;
            private bool _isExist;

            /// <summary>
            /// Gets a value indicating AssetTire exists
            /// </summary> 
            public bool IsExist
            {
                get { return _isExist; }
            }

            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="assetTireID">Asset Tire ID</param>
            public AssetTireIsExistsCommand(int assetTireID)
            {
                _assetTireID = assetTireID;
            }

            /// <summary>
            /// Occurs when [DataPortal_Execute] is fired.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetTireIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetTireID", this._assetTireID));
                        // The entry counts as existing when the procedure returns any value at
                        // all; only a null result means it does not.
                        _isExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if AssetTire is exist
        /// </summary>
        /// <param name="assetTireID">Asset Tire ID</param>
        public static bool IsExists(int assetTireID)
        {
            AssetTireIsExistsCommand command = DataPortal.Execute(new AssetTireIsExistsCommand(assetTireID));
            return command.IsExist;
        }
        #endregion
    }
}
