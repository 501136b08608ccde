using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLWarrantyHistory (editable child object).
    /// </summary>
    /// <remarks>
    /// This is a generated <see cref="TLWarrantyHistory"/> business object.
    /// </remarks>
    [Serializable()]
    public class TLWarrantyHistory : BusinessBase<TLWarrantyHistory>
    {
        #region Attributes and Properties
        #region private attribute
        
        private static PropertyInfo<int> HistoryReasonIDProperty = RegisterProperty<int>(typeof(TLWarrantyHistory), new PropertyInfo<int>("HistoryReasonID", "History Reason ID"));
        private static PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(typeof(TLWarrantyHistory), new PropertyInfo<int>("RepairReasonID", "Repair Reason ID"));
        /// <summary>
        /// Set from the same column as RepairReasonID during Fetch, so it keeps the loaded value
        /// after RepairReasonID is changed.
        /// </summary>
        private static PropertyInfo<int> OriginalRepairReasonIDProperty = RegisterProperty<int>(typeof(TLWarrantyHistory), new PropertyInfo<int>("OriginalRepairReasonID", "Original Repair Reason ID"));
        /// <summary>
        /// Kept out of undo so cancelling edits never restores a checksum that no longer matches
        /// the stored row.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLWarrantyHistory), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion
        
        #region public property

        /// <summary>
        /// Gets the History Reason ID.
        /// </summary>
        /// <value>The History Reason ID.</value>
        public int HistoryReasonID
        {
            get { return GetProperty(HistoryReasonIDProperty); }
        }
        
        /// <summary>
        /// Gets and sets the Repair Reason ID.
        /// </summary>
        /// <value>The Repair Reason ID.</value>
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
            set { SetProperty(RepairReasonIDProperty, value); }
        }

        /// <summary>
        /// Gets the Original Repair Reason ID.
        /// </summary>
        /// <value>The Original Repair Reason ID.</value>
        public int OriginalRepairReasonID
        {
            get { return GetProperty(OriginalRepairReasonIDProperty); }
        }

        /// <summary>
        /// Gets the Crc32 checksum.
        /// </summary>
        /// <value>The Crc32 checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion
        #endregion

        #region Parent Properties

        #endregion
        #region Factory Methods



        private TLWarrantyHistory()
        { /* Require use of factory method */ }

        internal TLWarrantyHistory(NullableDataReader rdr)
        {
            // Marked as existing so the parent saves it through the update or delete path, not
            // Child_Insert.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Checks if the current user can create a new TLWarrantyHistory object.
        /// </summary>
        /// <returns>A value indicating whether the user can create a new object.</returns>
        public static bool CanAddObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current user can retrieve TLWarrantyHistory's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current user can delete a TLWarrantyHistory object.
        /// </summary>
        /// <returns>A value indicating whether the user can delete the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Checks if the current user can change TLWarrantyHistory's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can edit the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new TLWarrantyHistory object.
        /// </summary>
        /// <returns>A reference to the created object.</returns>
        public static TLWarrantyHistory NewTLWarrantyHistory()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLWarrantyHistory"));

            return DataPortal.CreateChild<TLWarrantyHistory>();
        }
        internal static TLWarrantyHistory NewTLWarrantyHistory(NullableDataReader rdr)
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLWarrantyHistory"));

            // Builds an already-saved child from a data row through
            // Child_Create(NullableDataReader).
            return DataPortal.CreateChild<TLWarrantyHistory>(rdr);
        }

        private void Child_Create(NullableDataReader rdr)
        {
            // Runs the default child creation first, then MarkOld turns it from new to existing
            // before the fields load.
            Child_Create();
            MarkOld();
            Fetch(rdr);

        }
        private void Fetch(NullableDataReader dr)
        {

            LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));

            LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));

            LoadProperty(OriginalRepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
            // Computed last, once every field is loaded, because it covers the whole FieldManager.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        private void Child_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects a repair reason already recorded, before anything is written.
                CheckInsert(ReadProperty(RepairReasonIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_HistoryReasonID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLWarrantyHistoryNew, this);
                    // The key is known only after the insert runs; the checksum is then recomputed
                    // so a later delete passes CheckConcurrency.
                    LoadProperty(HistoryReasonIDProperty, (int)cmd.Parameters["@p_HistoryReasonID"].Value);
                    LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        
        private void Child_DeleteSelf()
        {

            Logger.Info("TLWarrantyHistory DataPortal_DeleteSelf");

            // Deletion always goes through the concurrency and foreign key checks in
            // DataPortal_Delete.
            DataPortal_Delete(ReadProperty(HistoryReasonIDProperty));
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int historyReasonID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(historyReasonID);

                // Uses this object's loaded HistoryReasonID, not the argument; both are equal when
                // called from Child_DeleteSelf.
                if (ForeignKeyInfoList.GetForeignKeyCount("HistoryReasonID", ReadProperty(HistoryReasonIDProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonID));


                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLWarrantyHistoryDelete, this);
                }
            }
        }
        /// <summary>
        /// CheckInsert: Use this method to query database to determine whether the repair reason is already recorded.
        /// </summary> 
        private void CheckInsert(int repairReasonId)
        {
            bool isExist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonId));                    
                        // True whenever the scalar result is not null, that is, the procedure
                        // returned a row for this repair reason.
                        isExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (isExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        /// <summary>
        /// CheckConcurrency: Check whether the Crc32 in the database is the same as where the properties were loaded.
        /// </summary>
        private void CheckConcurrency(int historyReasonId)
        {
            TLWarrantyHistory current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLWarrantyHistoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonId));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // Building through the load constructor gives a checksum computed the
                            // same way as this object's.
                            current = new TLWarrantyHistory(dr);
                        }
                    }
                }
            }
            if (current == null)
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLWarrantyHistory"), this);
            // A row changed since this object was loaded gives a different checksum and stops the
            // delete.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLWarrantyHistory"), this);
        }
        #endregion

    }
}
