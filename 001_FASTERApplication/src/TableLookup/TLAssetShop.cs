/*
 * Editable CSLA business object for one asset shop lookup row, loaded and saved through stored
 * procedures on a multi-tenant connection. A fetch copies the row's columns into managed
 * properties, snapshots the code and description as their Original values, and stores a checksum
 * of the loaded fields. Saves go through DataPortal_Insert, DataPortal_Update or
 * DataPortal_DeleteSelf: inserts first reject a duplicate code or description, updates and deletes
 * first re-read the row and compare checksums to catch changes made elsewhere, updates also reject
 * duplicates for whichever fields changed, and deletes refuse while other tables still reference
 * the code.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLAssetShop : BusinessBase<TLAssetShop>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetShopIDProperty = RegisterProperty<int>(typeof(TLAssetShop), new PropertyInfo<int>("AssetShopID", "Asset Shop ID"));
        private static readonly PropertyInfo<string> AssetShopProperty = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("AssetShop", "Asset Shop"));
        private static readonly PropertyInfo<string> AssetShopDescProperty = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("AssetShopDesc", "Asset Shop Description"));
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAssetShop), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Code as last read or saved; CheckUpdate compares the current code against it to decide
        /// which duplicate lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAssetShopProperty = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("OriginalAssetShop", "Original AssetShop"));
        private static readonly PropertyInfo<string> OriginalAssetShopDescProperty = RegisterProperty<string>(typeof(TLAssetShop), new PropertyInfo<string>("OriginalAssetShopDesc", "Original Asset Shop Description"));
        public static readonly PropertyInfo<int?> MaintShopIDProperty = RegisterProperty<int?>(c => c.MaintShopID);
        public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        /// <summary>
        /// Checksum over the field manager, taken after each load or save; CheckConcurrency
        /// compares it with a freshly read copy. NotUndoable keeps CSLA's undo from restoring an
        /// older checksum.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAssetShop), new PropertyInfo<uint>("Crc32", "Checksum"));

        public int AssetShopID
        {
            get { return GetProperty(AssetShopIDProperty); }
        }

        public string AssetShop
        {
            get { return GetProperty(AssetShopProperty); }
            set { SetProperty(AssetShopProperty, value); }
        }

        public string AssetShopDesc
        {
            get { return GetProperty(AssetShopDescProperty); }
            set { SetProperty(AssetShopDescProperty, value); }
        }

        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalAssetShop
        {
            get { return GetProperty(OriginalAssetShopProperty); }
        }

        public string OriginalAssetShopDesc
        {
            get { return GetProperty(OriginalAssetShopDescProperty); }
        }

        public int? MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
            set { SetProperty(MaintShopProperty, value); }
        }

        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
            set { SetProperty(MaintShopDescProperty, value); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private TLAssetShop()
        { /* require use of factory method */ }

        /// <summary>
        /// MarkOld flags the object as an existing record, so a later Save updates rather than
        /// inserts. CheckConcurrency builds its fresh comparison copy through this constructor.
        /// </summary>
        internal TLAssetShop(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Identity is the shop code, not the numeric ID, so two objects with the same code count
        /// as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetShopProperty);
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Code and description are required and limited to 3 and 60 characters; CSLA's Save
        /// refuses to persist the object while any of these rules is broken.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetShopProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(AssetShopDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetShopProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(AssetShopDescProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Each authorization check returns true, so the SecurityException branches in the factory
        /// methods and in Save are not reached as written.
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

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLAssetShop"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLAssetShop"/> object.</returns>
        public static TLAssetShop NewTLAssetShop()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetShop"));

            // DataPortal.Create runs DataPortal_Create, which only checks the rules, so a new
            // object starts with its required-field rules broken.
            return DataPortal.Create<TLAssetShop>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAssetShop"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetShop">The AssetShop code of the TLAssetShop to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAssetShop"/> object.</returns>
        public static TLAssetShop Get(string assetShop)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetShop"));
            // The code string is the criteria, which routes to DataPortal_Fetch(string); an
            // unknown code surfaces as a DataPortalException.
            return DataPortal.Fetch<TLAssetShop>(assetShop);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLAssetShop"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetShopID">The AssetShopID of the TLAssetShop to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetShopID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetShop"));

            DataPortal.Delete<TLAssetShop>(new SingleCriteria<TLAssetShop, int>(assetShopID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLAssetShop"/> object.
        /// </summary>
        public new TLAssetShop Save()
        {
            // The delete and add checks apply only to deleted or new objects, while the edit check
            // runs on every save.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetShop"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetShop"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAssetShop"));

            // base.Save returns the object handed back by the data portal, so callers should keep
            // using the returned reference.
            return base.Save();
        }

        #endregion

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the client; nothing is read from the database, only the
            // rules are checked.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(string assetShop)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShop", assetShop));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; no row means the code is unknown and the
                        // fetch fails.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLAssetShopGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            // LoadProperty sets fields without running rules or marking the object dirty, so a
            // fetched object starts unmodified.
            LoadProperty(AssetShopIDProperty, dr.GetInt32("AssetShopID"));
            LoadProperty(AssetShopProperty, dr.GetString("AssetShop"));
            LoadProperty(AssetShopDescProperty, dr.GetString("AssetShopDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // BypassPropertyChecks lets the public setters run without rule or authorization
            // checks while the nullable columns are loaded.
            using (BypassPropertyChecks)
            {
                MaintShopID = dr.GetNullableInt32("MaintShopID");
                MaintShop = dr.GetNullableString("MaintShop");
                MaintShopDesc = dr.GetNullableString("MaintShopDesc");
                SpecialUse1 = dr.GetNullableString("SpecialUse1");
                SpecialUse2 = dr.GetNullableString("SpecialUse2");
                SpecialUse3 = dr.GetNullableString("SpecialUse3");
                SpecialUse4 = dr.GetNullableString("SpecialUse4");
            }
            // Snapshot of the loaded code and description, used by CheckUpdate to detect which of
            // them changed.
            LoadProperty(OriginalAssetShopProperty, ReadProperty(AssetShopProperty));
            LoadProperty(OriginalAssetShopDescProperty, ReadProperty(AssetShopDescProperty));
            // The checksum is taken last so it covers every field set above; CheckConcurrency's
            // fresh copy runs this same Fetch, so both values are computed the same way.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects a duplicate code or description before anything is written; the
                // TransactionScope rolls the insert back if any later step throws.
                CheckInsert(ReadProperty(AssetShopProperty), ReadProperty(AssetShopDescProperty));
                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopInsert"))
                {
                    SetParameters(connMgr, cmd);
                    // The procedure returns the new key through this output parameter, which is
                    // read back below once the row count is confirmed.
                    cmd.Parameters.Add(connMgr.CreateOutParameter("@p_AssetShopID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetShopNew, this);

                    LoadProperty(AssetShopIDProperty, (int)cmd.Parameters["@p_AssetShopID"].Value);
                    // The saved values become the new originals and the checksum is refreshed, so
                    // a following update compares against what was just stored.
                    LoadProperty(OriginalAssetShopProperty, ReadProperty(AssetShopProperty));
                    LoadProperty(OriginalAssetShopDescProperty, ReadProperty(AssetShopDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShop", ReadProperty(AssetShopProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShopDesc", ReadProperty(AssetShopDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", MaintShopID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShopSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShopSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShopSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetShopSpecialUse4", SpecialUse4));
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("AssetShop DataPortal_Update", new object[] { });

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the duplicate lookups, so a row deleted or changed
                // elsewhere fails first, with its own message.
                CheckConcurrency(ReadProperty(AssetShopIDProperty));
                CheckUpdate(ReadProperty(AssetShopProperty), ReadProperty(AssetShopDescProperty));

                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopUpdate"))
                {
                    SetParameters(connMgr, cmd);
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShopID", ReadProperty(AssetShopIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetShopUpdate, this);

                    // Refreshed after the row is written so that a later save of this same object
                    // passes its own concurrency check.
                    LoadProperty(OriginalAssetShopProperty, ReadProperty(AssetShopProperty));
                    LoadProperty(OriginalAssetShopDescProperty, ReadProperty(AssetShopDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("AssetShop DataPortal_Delete", new object[] { });

            // Uses the object's own ID; the private overload below runs the concurrency check, the
            // reference check and the delete.
            DataPortal_Delete(ReadProperty(AssetShopIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int assetShopID)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(assetShopID);
                // References are counted by this object's code rather than by the ID argument; any
                // count above zero blocks the delete.
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetShop", ReadProperty(AssetShopProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);


                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopDelete"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShopID", assetShopID));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLAssetShopDelete, this);
                }
            }
        }

        /// <summary>
        /// First looks up the code; only if no row has it is the description added and the code
        /// parameter cleared, so the second call searches by description. ExecuteScalar yields null
        /// when the procedure returns no rows, so any non-null result means a match and the insert
        /// is refused.
        /// </summary>
        private void CheckInsert(string assetShop, string assetShopDesc)
        {
            bool recordExist = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShop", assetShop));
                    recordExist = !object.Equals(cmd.ExecuteScalar(), null);

                    if (!recordExist)
                    {
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShopDesc", assetShopDesc));
                        cmd.Parameters["@p_AssetShop"].Value = null;
                        recordExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (recordExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reads the row by ID into a new TLAssetShop, whose Fetch computes a fresh checksum. No
        /// row means the record was deleted elsewhere; a different checksum means it changed after
        /// this object was loaded. For example, if this object loaded with checksum X and another
        /// session then saved a new description, the re-read gives a value other than X and the
        /// save throws before any write.
        /// </summary>
        private void CheckConcurrency(int assetShopID)
        {
            TLAssetShop current = null;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetShopID", assetShopID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            current = new TLAssetShop(dr);
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAssetShop"), this);
            }
            else
            {
                // Crc32 on this object is the checksum stored at its last load or save, not a
                // recomputation of its current edits.
                if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAssetShop"), this);
            }
        }

        /// <summary>
        /// Compares the original and new code and description so that only changed fields are
        /// looked up. With no change nothing is queried; with one field changed only that field is
        /// looked up; otherwise the code is checked first and then the description, as in
        /// CheckInsert. A lookup by an unchanged value would find this record's own row, which is
        /// why unchanged fields are skipped.
        /// </summary>
        private void CheckUpdate(string assetShop, string assetShopDesc)
        {
            bool recordExist = false;
            ChangeState changeState = Function.GetChangeState(
                ReadProperty(OriginalAssetShopProperty), assetShop,
                ReadProperty(OriginalAssetShopDescProperty), assetShopDesc
            );

            if (changeState.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetShopGet"))
                {
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShop", assetShop));
                        recordExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShopDesc", assetShopDesc));
                        recordExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShop", assetShop));
                        recordExist = !object.Equals(cmd.ExecuteScalar(), null);

                        if (!recordExist)
                        {
                            cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetShopDesc", assetShopDesc));
                            cmd.Parameters["@p_AssetShop"].Value = null;
                            recordExist = !object.Equals(cmd.ExecuteScalar(), null);
                        }
                    }
                }
            }

            if (recordExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion
    }
}
