/*
 * Implements database access for the editable storeroom: fetching a row by code, and inserting,
 * updating and deleting through stored procedures, each opening a connection from
 * ZennotiaConnectionManager. Insert, update and delete run inside a transaction scope and first
 * run checks that throw DataPortalException. CheckInsert and CheckUpdate reject a code or
 * description another row already holds; CheckConcurrency rejects a save when the row's checksum
 * no longer matches the one taken when this object was loaded; and delete also refuses while
 * foreign keys reference the code. After each fetch or save, the original code and description and
 * the Crc32 checksum are refreshed, which is the state the next save's checks rely on.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Data;
using System.Data.SqlClient;
using Csla.Rules;



using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    public partial class TLStoreroom : BusinessBase<TLStoreroom>
    {
        #region 'Data Access'

        #region 'Data Retrieval'

        /// <summary>
        /// Called by DataPortal.Fetch with the code from Get; only the first row is read, and an
        /// empty result throws, so Get never yields an unfilled object.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand (
                    System.Data.CommandType.StoredProcedure, 
                    "faster.TLStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new Csla.DataPortalException (
                                    ExceptionResources.TLStoreroomGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by this fetch and the reader constructors; LoadProperty marks nothing dirty and
        /// runs no rules during loading.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(StoreroomIDProperty, rdr.GetInt32("StoreroomID"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty(StoreroomDescProperty, rdr.GetString("StoreroomDesc"));
            LoadProperty(DefaultMarkupProperty, rdr.GetDecimal("DefaultMarkup"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsOutsourcedProperty, rdr.GetBoolean("IsOutsourced"));

            // Snapshots the fetched code and description for CheckUpdate. Insert and Update
            // refresh them.
            LoadProperty(OriginalStoreroomProperty, ReadProperty(StoreroomProperty));
            LoadProperty(OriginalStoreroomDescProperty, ReadProperty(StoreroomDescProperty));

            // The NAPA and SpecialUse values come from nullable columns and may be null.
            using (BypassPropertyChecks)
            {
                NapaCustomerNumber = rdr.GetNullableString("NapaCustomerNumber");
                NapaStoreNumber = rdr.GetNullableString("NapaStoreNumber");
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
            }
            // Taken last, after every other field including the original snapshots is loaded;
            // CheckConcurrency builds its comparison copy through this same method, so an
            // unchanged row should give the same checksum.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        #endregion

        #region 'Insert New Record'

        /// <summary>
        /// The TransactionScope attribute puts the uniqueness check and the insert in one
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the insert, so a duplicate code or description throws without
                // touching the table.
                CheckInsert(ReadProperty(StoreroomProperty), ReadProperty(StoreroomDescProperty));

                using (var cmd = ctx.CreateCommand(
                         System.Data.CommandType.StoredProcedure,
                         "faster.TLStoreroomInsert"))
                {
                    SetValues(cmd, ctx);

                    // The procedure returns the new identity through this output parameter, which
                    // is cast to int once the command has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter(
                                            "@p_StoreroomID",
                                            System.Data.DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                            ExceptionResources.TLStoreroomNew, this);

                    LoadProperty(StoreroomIDProperty, 
                            (int)cmd.Parameters["@p_StoreroomID"].Value);
                    // Refreshing the snapshot and checksum makes a later update compare against
                    // what was just written rather than the pre-insert state.
                    LoadProperty(OriginalStoreroomProperty, ReadProperty(StoreroomProperty));
                    LoadProperty(OriginalStoreroomDescProperty, ReadProperty(StoreroomDescProperty));
                    LoadProperty(Crc32Property, 
                            Function.GetChecksum(this.FieldManager));
                }
            }
        }

        #endregion

        #region 'Update An Existing Record'

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked first: it reads the row by ID and throws if the row is
                // gone or its checksum differs, before CheckUpdate tests for duplicates.
                CheckConcurrency(ReadProperty(StoreroomIDProperty));
                CheckUpdate(ReadProperty(StoreroomProperty), ReadProperty(StoreroomDescProperty));

                using (var cmd = ctx.CreateCommand (
                         System.Data.CommandType.StoredProcedure,
                         "faster.TLStoreroomUpdate"))
                {
                    SetValues(cmd, ctx);

                    // SetValues sends every column except the key, so the update adds the ID here,
                    // while the insert declares it as an output instead.
                    cmd.Parameters.Add (ctx.CreateParameter(
                                            "@p_StoreroomID",
                                            ReadProperty(StoreroomIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                            ExceptionResources.TLStoreroomUpdate, this);

                    LoadProperty(OriginalStoreroomProperty, ReadProperty(StoreroomProperty));
                    LoadProperty(OriginalStoreroomDescProperty, ReadProperty(StoreroomDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, so both send the same column set; the NAPA and SpecialUse
        /// getters are read inside BypassPropertyChecks, which skips their authorization checks.
        /// </summary>
        private void SetValues(CommandWrapper cmd, 
                               ZennotiaConnectionManager ctx)
        {
            cmd.Parameters.Add(ctx.CreateParameter(
                                    "@p_Storeroom",
                                    ReadProperty(StoreroomProperty)));
            cmd.Parameters.Add (ctx.CreateParameter (
                                    "@p_DefaultMarkup",
                                    ReadProperty(DefaultMarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter(
                                    "@p_StoreroomDesc", 
                                    ReadProperty(StoreroomDescProperty)));
            cmd.Parameters.Add (ctx.CreateParameter(
                                    "@p_IsObsolete", 
                                    ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add (ctx.CreateParameter(
                                    "@p_IsOutsourced", 
                                    ReadProperty(IsOutsourcedProperty)));
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter(
                                        "@p_NapaCustomerNumber",
                                         NapaCustomerNumber));
                cmd.Parameters.Add(ctx.CreateParameter(
                                        "@p_NapaStoreNumber",
                                         NapaStoreNumber));
                cmd.Parameters.Add(ctx.CreateParameter(
                                        "@p_StoreroomSpecialUse1",
                                         SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter(
                                        "@p_StoreroomSpecialUse2",
                                         SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter(
                                        "@p_StoreroomSpecialUse3",
                                         SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter(
                                        "@p_StoreroomSpecialUse4",
                                         SpecialUse4));
            }
        }

        #endregion

        #region 'Delete a Record'

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the loaded StoreroomID, so the object needs to have been fetched or saved
            // first.
            DataPortal_Delete(GetProperty(StoreroomIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check reads the row by this object's own ID, not by the criteria
                // passed in.
                CheckConcurrency(ReadProperty(StoreroomIDProperty));

                // Any row that references this code, as counted by ForeignKeyInfoList under the
                // "Storeroom" key, blocks the delete before the procedure runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("Storeroom",
                        ReadProperty(StoreroomProperty)) > 0)
                {
                    throw new Csla.DataPortalException(
                                ExceptionResources.DatabaseForeignKeyError,
                                this);
                }

                using (var cmd = ctx.CreateCommand (
                       System.Data.CommandType.StoredProcedure, 
                       "faster.TLStoreroomDelete"))
                {
                    cmd.Parameters.Add (ctx.CreateParameter(
                                        "@p_StoreroomID",
                                        criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                            ExceptionResources.TLStoreroomDelete, this);
                }
            }
        }

        #endregion
        #endregion

        #region 'Private Method(s)'

        /// <summary>
        /// Runs two lookups on one command: first by code, then with the description added and the
        /// code parameter set to null, so a value already used in either field makes the insert
        /// fail. ExecuteScalar returns null when no row comes back.
        /// </summary>
        private void CheckInsert(
            string storeroom, string storeroomDesc)
        {
            bool recordExists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(
                          System.Data.CommandType.StoredProcedure, 
                          "faster.TLStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", storeroom));
                    recordExists = !object.Equals(cmd.ExecuteScalar(), null);

                    if (!recordExists)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(
                                "@p_StoreroomDesc", storeroomDesc));
                        // The code parameter is kept but set to null, so the second call sends
                        // only a description value.
                        cmd.Parameters["@p_Storeroom"].Value = null;
                        recordExists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (recordExists)
                throw new DataPortalException(
                    StringResources.EntityExist, this);
        }

        /// <summary>
        /// Rebuilds a TLStoreroom from the current row through the reader constructor, whose Fetch
        /// computes a checksum the same way; a missing row, or a checksum different from this
        /// object's stored Crc32, throws.
        /// </summary>
        private void CheckConcurrency(int storeroomID)
        {
            TLStoreroom obj = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "faster.TLStoreroomGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StoreroomID", storeroomID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            obj = new TLStoreroom(dr);
                    }
                }
            }

            if (object.Equals(obj, null))
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "TLStoreroom"), this);

            // Example: a row edited elsewhere after this object was loaded hashes to a different
            // value than the stored Crc32, so the save is refused.
            if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                throw new DataPortalException(
                        string.Format(StringResources.ConcurrencyException, "TLStoreroom"),
                        this);
        }

        /// <summary>
        /// Looks up only what changed: an unchanged pair returns at once, the ParamOneOnly branch
        /// queries by code, ParamTwoOnly queries by description, and any other state falls back to
        /// CheckInsert, which tests both and throws on its own.
        /// </summary>
        private void CheckUpdate(string storeroom, 
                                 string storeroomDesc)
        {
            bool recordExists = false;
            ChangeState changeState = Function.GetChangeState(
                 ReadProperty(OriginalStoreroomProperty), storeroom,
                 ReadProperty(OriginalStoreroomDescProperty), storeroomDesc);

            if (changeState.Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure,
                    "faster.TLStoreroomGet"))
                {
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(
                                "@p_Storeroom", storeroom));
                        recordExists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter(
                                "@p_StoreroomDesc", storeroomDesc));
                        recordExists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                        CheckInsert(storeroom, storeroomDesc);
                }
            }

            if (recordExists)
                throw new DataPortalException(
                        StringResources.EntityExist,
                        this);
        }

        #endregion

        #region 'Command Pattern(s)'

        /// <summary>
        /// Serializable so the data portal can carry the command to where DataPortal_Execute runs
        /// and carry IsExist back.
        /// </summary>
        [Serializable]
        private class PartExistsInStoreroomCommand : CommandBase<PartExistsInStoreroomCommand>
        {
            public bool IsExist
            {
                get { return _isExist; }
            }

            private readonly string _storeroom;
            private bool _isExist;

            public PartExistsInStoreroomCommand(string storeroom)
            {
                _isExist = false;
                _storeroom = storeroom;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(
                        System.Data.CommandType.StoredProcedure,
                        "faster.PartExistsInStoreroom"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", _storeroom));

                        // Any returned row sets IsExist; with no row it keeps the false set in the
                        // constructor.
                        _isExist = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        #endregion

    }
}
