/*
 * Editable tax line record with create, fetch, insert, update and delete through the CSLA data
 * portal and the faster.TLTaxLine procedures. Fetch, insert and update each end by storing the
 * current name and description as originals and recomputing a checksum over the loaded fields.
 * Before an update or delete, CheckConcurrency rereads the stored row and compares checksums,
 * which rejects a row that changed since this object last loaded or saved it. Insert and update
 * also refuse a name or description that the lookup procedure already finds, and CheckUpdate
 * limits that lookup to values that differ from the originals.
 */
using System;
using System.Data;
using System.Security.Permissions;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLTaxLine (editable business object).<br/>
    /// This is a generated <see cref="TLTaxLine"/> business object.
    /// </summary>
    /// <remarks>
    /// The data source is the Stored Procedures
    /// </remarks>
    [Serializable()]
    public partial class TLTaxLine : BusinessBase<TLTaxLine>
    {
        #region " Properties "
        /// <summary>
        /// TaxLineID has no setter. It stays 0 on a new object until DataPortal_Insert loads it
        /// from the procedure's output parameter.
        /// </summary>
        private static PropertyInfo<int> TaxLineIDProperty = RegisterProperty<int>(typeof(TLTaxLine), new PropertyInfo<int>("TaxLineID", "TaxLine ID"));
        /// <summary>
        /// TaxLine ID
        /// </summary>
        /// <value>The TaxLine ID.</value>
        public int TaxLineID
        {
            get { return GetProperty(TaxLineIDProperty); }
        }

        private static PropertyInfo<string> TaxLineNameProperty = RegisterProperty<string>(typeof(TLTaxLine), new PropertyInfo<string>("TaxLineName", "TaxLine  Name"));
        /// <summary>
        /// TaxLine Name
        /// </summary>
        /// <value>The TaxLine Name.</value>
        public string TaxLineName
        {
            get { return GetProperty(TaxLineNameProperty); }
            // SetProperty marks the object dirty, but the originals and Crc32 are left untouched.
            // CheckUpdate and CheckConcurrency therefore still compare against the last loaded or
            // saved state.
            set { SetProperty(TaxLineNameProperty, value); }
        }

        private static PropertyInfo<string> TaxLineDescProperty = RegisterProperty<string>(typeof(TLTaxLine), new PropertyInfo<string>("TaxLineDesc", "TaxLine Description"));
        /// <summary>
        /// TaxLine Description
        /// </summary>
        /// <value>The TaxLine Description.</value>
        public string TaxLineDesc
        {
            get { return GetProperty(TaxLineDescProperty); }
            set { SetProperty(TaxLineDescProperty, value); }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLTaxLine), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Obsoleted status
        /// </summary>
        /// <value>The status</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Only LoadProperty sets this, at the end of Fetch, DataPortal_Insert and
        /// DataPortal_Update. It is the value that CheckConcurrency compares with a fresh read of
        /// the row.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLTaxLine), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum of the object
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #region " Original Values "

        /// <summary>
        /// The original values are taken when the object is fetched, inserted or updated.
        /// CheckUpdate compares against them, so it only looks for duplicates of the fields that
        /// changed.
        /// </summary>
        private static PropertyInfo<string> OriginalTaxLineNameProperty = RegisterProperty<string>(typeof(TLTaxLine), new PropertyInfo<string>("OriginalTaxLine", "Original TaxLine Name"));
        /// <summary>
        /// Original TaxLine Name
        /// </summary>
        /// <value>The Original TaxLine Name.</value>
        public string OriginalTaxLineName
        {
            get { return GetProperty(OriginalTaxLineNameProperty); }
        }

        private static PropertyInfo<string> OriginalTaxLineDescProperty = RegisterProperty<string>(typeof(TLTaxLine), new PropertyInfo<string>("OriginalTaxLineDesc", "Original TaxLine Description"));
        /// <summary>
        /// Original TaxLine Description
        /// </summary>
        /// <value>The Original TaxLine Description.</value>
        public string OriginalTaxLineDesc
        {
            get { return GetProperty(OriginalTaxLineDescProperty); }
        }

        #endregion

        #endregion
        #region "Factory Methods"

        private TLTaxLine() { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an existing record from a positioned reader. MarkOld flags it as not new, so
        /// saving it would update rather than insert. CheckConcurrency uses this constructor to get
        /// the stored row's checksum computed by the same Fetch.
        /// </summary>
        internal TLTaxLine(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        protected override object GetIdValue()
        {
            // Every unsaved instance reports 0 here, because the ID is assigned only after insert.
            return TaxLineID;
        }

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #region " Create "

        /// <summary>
        /// Create a new <see cref="TLTaxLine"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLTaxLine"/> object.</returns>
        public static TLTaxLine NewTLTaxLine()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTaxLine"));

            // The data portal routes this to DataPortal_Create below, and nothing is read from the
            // database.
            return DataPortal.Create<TLTaxLine>();
        }

        #region "Old Database Operations"
        /// <summary>
        /// RunLocal keeps creation on the calling side. The new object starts with default field
        /// values and has its object rules run at once.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
        #endregion

        #endregion

        #region " Get "

        /// <summary>
        /// Returns a <see cref="TLTaxLine"/> object, based on the 
        /// parameters.
        /// </summary>
        /// <returns>A <see cref="TLTaxLine"/> object.</returns>
        public static TLTaxLine Get(int taxLineId)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTaxLine"));

            return DataPortal.Fetch<TLTaxLine>(taxLineId);
        }

        #region "Old Database Operations"
        /// <summary>
        /// No row for the ID throws TLTaxLineGet, so Get never returns an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxLineGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLTaxLineGet, this);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The procedure's TaxLine column maps to TaxLineName. The originals are copied from the
        /// values just loaded, and the checksum is computed last, over the field manager as it
        /// stands after every other load.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TaxLineIDProperty, dr.GetInt32("TaxLineID"));
            LoadProperty(TaxLineNameProperty, dr.GetString("TaxLine"));
            LoadProperty(TaxLineDescProperty, dr.GetString("TaxLineDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalTaxLineNameProperty, ReadProperty(TaxLineNameProperty));
            LoadProperty(OriginalTaxLineDescProperty, ReadProperty(TaxLineDescProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion

        #region " Delete "

        /// <summary>
        /// Deletes a <see cref="TLTaxLine"/> object by ID.
        /// </summary>
        /// <param name="taxLineID">The TaxLine ID.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int taxLineID)
        {
            // The Obsolete attribute with error set to true makes any call to this method a
            // compile error. Deletion instead goes through marking the object deleted and saving
            // it, which reaches DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTaxLine"));

            DataPortal.Delete<TLTaxLine>(new SingleCriteria<TLTaxLine, int>(taxLineID));
        }

        #endregion

        #region " Save "

        /// <summary>
        /// Returns true if the current user has permission to
        /// update an instance of this type of object.
        /// </summary>
        /// <returns>A value indicating if the current user has permission to update an object.</returns>
        /// <remarks>
        /// Similar to the <see cref="BusinessBase.Save()">Save method</see>, caller should inspect to <see cref="BusinessBase{T}.IsValid">IsValid</see> and <see cref="BusinessBase{T}.IsDirty">IsDirty</see> properties to evaluate if it is safe to edit before updating.
        /// </remarks>
        public static bool CanSaveObject()
        {
            return CanEditObject();
        }

        public new TLTaxLine Save()
        {
            // Each guard raises its own resource message: delete permission when the object is
            // marked deleted, add permission when it is new, and edit permission in every case.
            // All three run before the base Save chooses insert, update or delete.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTaxLine"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTaxLine"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLTaxLine"));

            return base.Save();
        }

        #region "Old Database Operations"
        /// <summary>
        /// The duplicate check and the insert procedure run inside one transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // This runs before any write. If the lookup finds the name or the description, it
                // throws EntityExist and no row is inserted.
                CheckInsert(TaxLineName, TaxLineDesc);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxLineInsert"))
                {
                    SetParameters(ctx, cmd);

                    // The procedure returns the new key in this output parameter, so the value is
                    // read only after the command has executed.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TaxLineID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLTaxLineNew, this);
                    // The new key comes from the output parameter. The originals and checksum are
                    // then reset, so the next update's concurrency and duplicate checks compare
                    // against the values just stored.
                    LoadProperty(TaxLineIDProperty, (int)cmd.Parameters["@p_TaxLineID"].Value);
                    LoadProperty(OriginalTaxLineNameProperty, ReadProperty(TaxLineNameProperty));
                    LoadProperty(OriginalTaxLineDescProperty, ReadProperty(TaxLineDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLine", ReadProperty(TaxLineNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineDesc", ReadProperty(TaxLineDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs first. If the row is gone or its checksum differs
                // from Crc32, the update stops before the duplicate lookup and before any write.
                CheckConcurrency(ReadProperty(TaxLineIDProperty));

                // Passes the edited values. CheckUpdate compares them with the originals to decide
                // which lookups to run.
                CheckUpdate(ReadProperty(TaxLineNameProperty), ReadProperty(TaxLineDescProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxLineUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineID", ReadProperty(TaxLineIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLTaxLineUpdate, this);
                    LoadProperty(OriginalTaxLineNameProperty, ReadProperty(TaxLineNameProperty));
                    LoadProperty(OriginalTaxLineDescProperty, ReadProperty(TaxLineDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Deletes by the object's own ID, through the same path as a criteria delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(TaxLineIDProperty));
        }

        /// <summary>
        /// The steps run in a fixed order: the concurrency check, then the foreign key count, then
        /// the delete procedure. Any reference to this TaxLineID throws DatabaseForeignKeyError
        /// before the row is touched.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int Criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                CheckConcurrency(Criteria);

                //check any foreign references
                if (ForeignKeyInfoList.GetForeignKeyCount("TaxLineID", TaxLineID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTaxLineDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineID", Criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLTaxLineDelete, this);
                }
            }
        }

        /// <summary>
        /// Two lookups share one command against faster.TLTaxLineGet. The first searches by name
        /// alone. If it returns nothing, the description parameter is added and the name parameter
        /// is set to null, so the second call passes the description with a null name. A non-null
        /// result from ExecuteScalar counts as a match.
        /// </summary>
        private void CheckInsert(string taxLineName, string taxLineDesc)
        {
            bool Exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,"faster.TLTaxLineGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLine", taxLineName));
                    // For example, inserting name "A" when the lookup finds a row for "A" returns
                    // a value. Exist becomes true, and the description is never queried.
                    Exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    if (Exist.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineDesc", taxLineDesc));
                        cmd.Parameters["@p_TaxLine"].Value = null;
                        Exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
            if (Exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reads the stored row into a fresh TLTaxLine, so its checksum is computed by the same
        /// Fetch as this object's. A missing row throws EntityNotExist, and a different checksum
        /// throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int taxLineID)
        {
            TLTaxLine current = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,"faster.TLTaxLineGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineID", taxLineID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            current = new TLTaxLine(dr);
                        }
                    }
                }
            }
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLTaxLine"), this);

            // For example, this object was fetched with checksum X, then another session renamed
            // the row, so the reread gives Y and the save is refused. Local edits never change
            // Crc32, so they alone never trigger this.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLTaxLine"), this);
        }
        private void CheckUpdate(string taxLineName, string taxLineDesc)
        {
            bool Exist = false;
            ChangeState state = Function.GetChangeState(ReadProperty(OriginalTaxLineNameProperty),
                                                            taxLineName,
                                                            ReadProperty(OriginalTaxLineDescProperty),
                                                            taxLineDesc);
            // When GetChangeState reports NoChange for the original/current pairs, the method
            // returns without opening a connection.
            if (state.Equals(ChangeState.NoChange))
                return;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,"faster.TLTaxLineGet"))
                {
                    // ParamOneOnly queries by name alone and ParamTwoOnly by description alone.
                    // Any other state runs both lookups in the same order as CheckInsert, clearing
                    // the name before the description query.
                    if (state.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLine", taxLineName));
                        Exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        if (state.Equals(ChangeState.ParamTwoOnly))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineDesc", taxLineDesc));
                            Exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                        else
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLine", taxLineName));
                            Exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                            if (Exist.Equals(false))
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_TaxLineDesc", taxLineDesc));
                                cmd.Parameters["@p_TaxLine"].Value = null;
                                Exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                            }
                        }
                    }
                }
            }
            // A match from any lookup throws EntityExist, so DataPortal_Update stops before the
            // update procedure runs.
            if (Exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
        #endregion
        #endregion
    }
}
