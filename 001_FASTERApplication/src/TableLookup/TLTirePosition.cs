/*
 * An editable lookup record for one tire position: a name, an obsolete flag and a
 * database-generated ID, read and written through the faster.TLTirePosition* stored procedures
 * over a multi-tenant connection. Loading fills the fields, then copies the name into
 * OriginalTirePosition and stores a checksum over the field manager. Insert and Update first
 * reject a name that already exists in another row. Update and Delete also re-read the row and
 * compare checksums, so a row changed or removed since this instance was loaded cannot be
 * overwritten. Each successful write refreshes the saved name and checksum for the next save.
 */
using System;
using System.ComponentModel;
using Csla;
using FASTER.Application.Common;
using CoreObjects = global::Csla.Core;
using DataAnnotations = global::System.ComponentModel.DataAnnotations;
using Serialization = global::System.Runtime.Serialization;
using static FASTER.Application.Common.Logger;

namespace FASTER.Application.TableLookup
{
    #region DataObject

    [global::System.Serializable()]
    public class TLTirePosition : BusinessBase<TLTirePosition>
    {
        #region Private Default Constructor
        private TLTirePosition() { /* required by .NET serialization engine */ }
        #endregion

        #region Private Constructor
        /// <summary>
        /// Used only by CheckConcurrency to build a snapshot of the current database row; MarkOld
        /// runs before Fetch so the snapshot counts as an existing object, not a new one.
        /// </summary>
        private TLTirePosition(NullableDataReader dr)
        {
            /* this is required to setup object in unloaded state */
            MarkOld();
            Fetch(dr);
        }
        #endregion

        #region User Code

        /// <summary>
        /// Identity is the numeric ID, while the read-only info class uses the name.
        /// </summary>
        protected override object GetIdValue()
        {
            return (this.ReadProperty(TirePositionIDProperty));
        }

        /// <summary>
        /// A name is required and may hold at most 60 characters; DataPortal_Create runs these
        /// rules at once, so a new object stays invalid until it is named.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
        BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(TirePositionProperty));
        BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(TirePositionProperty, 60));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// The four permission hooks all return true, so the SecurityException branches in the
        /// factory methods and Save cannot fire as written.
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

        public static TLTirePosition NewTLTirePosition()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTirePosition")); ;
            // DataPortal_Create carries RunLocal, so creating an object does not touch the
            // database and its ID stays at the int default until insert.
            return DataPortal.Create<TLTirePosition>();
        }

        public static TLTirePosition Get(int tirePositionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTirePosition")); ;
            // A missing ID ends in the DataPortalException thrown by DataPortal_Fetch, not in a
            // null result.
            return DataPortal.Fetch<TLTirePosition>(tirePositionID);
        }

        /// <summary>
        /// Marked obsolete with error set, so any call to it fails to compile; a loaded object is
        /// removed through Save, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int tirePositionID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTirePosition")); ;
            DataPortal.Delete<TLTirePosition>(new SingleCriteria<TLTirePosition, int>(tirePositionID));
        }

        /// <summary>
        /// The delete and add checks depend on the object's state, but the edit check applies to
        /// every save, inserts and deletes included; callers must keep the returned object because
        /// base.Save hands back the saved instance.
        /// </summary>
        public TLTirePosition Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLTirePosition")); ;
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLTirePosition")); ;
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLTirePosition")); ;
            return base.Save();
        }

        #endregion

        #region Data Access


        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Loads by ID; when the procedure returns no row the fetch fails with the
        /// TLTirePositionGet error rather than leaving an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLTirePositionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and the snapshot constructor, so both compute the checksum
        /// the same way; it is computed last, after the other fields are loaded, and that equality
        /// is what CheckConcurrency relies on.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
        LoadProperty(TirePositionIDProperty, dr.GetInt32("TirePositionID"));
        LoadProperty(TirePositionProperty, dr.GetString("TirePosition"));
        LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        LoadProperty(OriginalTirePositionProperty, ReadProperty(TirePositionProperty));
        LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs in a transaction scope: the duplicate check comes first, then the insert, then the
        /// generated ID is read from the output parameter.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A name already in the table throws EntityExist before any row is written.
                CheckInsert(ReadProperty(TirePositionProperty));
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TirePositionID", global::System.Data.DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLTirePositionNew, this);
                    // The output parameter holds the new ID only after ExecuteNonQuery has run, so
                    // this read must follow the call.
                    LoadProperty(TirePositionIDProperty, (int)cmd.Parameters["@p_TirePositionID"].Value);
                    LoadProperty(OriginalTirePositionProperty, ReadProperty(TirePositionProperty));
                    // The checksum is recomputed from the saved values so a later update's
                    // concurrency check matches the row as it now stands.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update for the two editable columns; the ID is added by each caller
        /// because insert needs an output parameter and update an input one.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_TirePosition", ReadProperty(TirePositionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Info("TirePosition DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Crc32 changes only on load or save, never on edit, so it still describes the row
                // as this instance last saw it; if another user saved the row meanwhile the fresh
                // checksum differs and the update stops here.
                CheckConcurrency(ReadProperty(TirePositionIDProperty));
                // Runs after the concurrency check, so a stale object fails with the concurrency
                // error even when its name is also a duplicate.
                CheckUpdate(ReadProperty(TirePositionProperty));
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", ReadProperty(TirePositionIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLTirePositionUpdate, this);
                    // The original name is reloaded here, so after a rename CheckUpdate
                    // compares against the name as last saved.
                    LoadProperty(OriginalTirePositionProperty, ReadProperty(TirePositionProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Info("TirePosition DataPortal_Delete");
            // Deletes the row this instance was loaded from, using its current ID.
            DataPortal_Delete(ReadProperty(TirePositionIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // A row changed by someone else since loading blocks the delete just as it blocks
                // an update.
                CheckConcurrency(criteria);
                // Any count above zero means other records still use this ID, so the delete is
                // refused and no row is removed.
                if (FASTER.Application.Security.ForeignKeyInfoList.GetForeignKeyCount("TirePositionID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLTirePositionDelete, this);
                }
            }
        }


        /// <summary>
        /// Uses the Get procedure with the name parameter; any non-null scalar result is taken as
        /// an existing row with that name and raises EntityExist.
        /// </summary>
        private void CheckInsert(String tirePosition)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTirePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TirePosition", tirePosition));
                    exists = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// An unchanged name skips the lookup: with "Front Left" as the saved name, saving "Front
        /// Left" returns at once, while a rename to "Rear" runs CheckInsert and fails if "Rear"
        /// exists; string.Equals is ordinal and case-sensitive, so a case-only change also triggers
        /// the lookup.
        /// </summary>
        private void CheckUpdate(String tirePosition)
        {
            if (tirePosition.Equals(ReadProperty(OriginalTirePositionProperty)))
            {
                return;
            }
            CheckInsert(tirePosition);
        }

        /// <summary>
        /// Re-reads the row by ID into a fresh snapshot; a missing row throws EntityNotExist, and a
        /// checksum differing from this instance's stored one throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int tirePositionID)
        {
            TLTirePosition obj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLTirePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", tirePositionID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            obj = new TLTirePosition(dr);
                        }
                    }
                }
            }
            if (Object.Equals(obj, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLTirePosition"), this);
            }
            if (!this.ReadProperty(Crc32Property).Equals(obj.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLTirePosition"), this);
            }
        }
        #endregion

        #region Business Properties

        public int TirePositionID
        {
            get { return GetProperty(TirePositionIDProperty); }
        }

        public string TirePosition
        {
            get { return GetProperty(TirePositionProperty); }
            set { SetProperty(TirePositionProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the name as last loaded or saved, not as currently edited; CheckUpdate compares
        /// against it.
        /// </summary>
        public string OriginalTirePosition
        {
            get { return GetProperty(OriginalTirePositionProperty); }
        }

        /// <summary>
        /// Read-only; set only by Fetch, insert and update, never by property edits.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly PropertyInfo<int> TirePositionIDProperty = RegisterProperty<int>(typeof(TLTirePosition), new PropertyInfo<int>("TirePositionID", "Tire Position ID"));
        private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(TLTirePosition), new PropertyInfo<string>("TirePosition", "Tire Position"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLTirePosition), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<string> OriginalTirePositionProperty = RegisterProperty<string>(typeof(TLTirePosition), new PropertyInfo<string>("OriginalTirePosition", "Original TirePosition"));
        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's undo snapshots, so cancelling edits cannot
        /// roll it back to a value that no longer matches the database.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLTirePosition), new PropertyInfo<uint>("Crc32", "Checksum"));

        #endregion
    }
    #endregion
}
