using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup.M
{
    /// <summary>
    /// TLMaintenanceHistory (editable child object).<br/>
    /// This is a generated <see cref="TLMaintenanceHistory"/> business object.
    /// </summary>
    [Serializable]
    public class TLMaintenanceHistory : BusinessBase<TLMaintenanceHistory>
    {
        #region Business Properties
        /// <summary>
        /// Maintains metadata about <see cref="HistoryReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> HistoryReasonIDProperty = RegisterProperty<int>(p => p.HistoryReasonID);
        /// <summary>
        /// Gets the History reason ID.
        /// </summary>
        /// <value>The History reason ID.</value>
        public int HistoryReasonID
        {
            // Assigned by the database on insert and read back from the output parameter in
            // Child_Insert.
            get
            {
                return GetProperty(HistoryReasonIDProperty);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(p => p.RepairReasonID);
        /// <summary>
        /// Gets or sets the repair reason ID.
        /// </summary>
        /// <value>The repair reason ID.</value>
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
            // Changing this marks the object dirty; the row is never updated, only inserted or
            // deleted.
            set { SetProperty(RepairReasonIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalRepairReasonID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairReasonIDProperty = RegisterProperty<int>(p => p.OriginalRepairReasonID);
        /// <summary>
        /// Gets repair reason ID prior to commit.
        /// </summary>
        /// <value>The original repair reason ID.</value>
        public int OriginalRepairReasonID
        {
            get { return GetProperty(OriginalRepairReasonIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(p => p.Crc32);
        /// <summary>
        /// Gets the CRC32.
        /// </summary>
        /// <value>The CRC32.</value>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TLMaintenanceHistory"/> class.
        /// </summary>
        TLMaintenanceHistory()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLMaintenanceHistory"/> class.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        internal TLMaintenanceHistory(NullableDataReader rdr)
        {
            // Marked old before loading, so a row read from the database is not treated as new and
            // inserted again.
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Validation Rules
        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // No rules of its own are added.
            base.AddBusinessRules();
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the instance of TLMaintenanceHistory
        /// can be added to the database.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the TLMaintenanceHistory branch is allowed to execute the GET operation against the database
        /// </summary>
        /// <returns>
        ///  <c>true</c> if this request is allowed.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the instance of TLMaintenanceHistory
        /// can be deleted from the database.
        /// </summary>
        /// <returns>
        ///  <c>true</c> if this request is allowed.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the instance of an TLMaintenanceHistory
        /// can be edited.
        /// </summary>
        /// <returns>
        ///  <c>true</c> if this request is allowed.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLMaintenanceHistory"/> child object.
        /// </summary>
        /// <returns></returns>
        public static TLMaintenanceHistory NewTLMaintenanceHistory()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLMaintenanceHistory"));
            }
            // A new child starts as new and dirty, so a list save inserts it.
            return DataPortal.CreateChild<TLMaintenanceHistory>();
        }

        /// <summary>
        /// Create a new object populated from the data reader.
        /// </summary>
        /// <returns>Instance of this class.</returns>
        internal static TLMaintenanceHistory NewTLMaintenanceHistory(NullableDataReader rdr)
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLMaintenanceHistory"));
            }
            // Passing the reader selects Child_Create(NullableDataReader) below.
            return DataPortal.CreateChild<TLMaintenanceHistory>(rdr);
        }

        private void Child_Create(NullableDataReader rdr)
        {
            // Runs the default create first, then MarkOld, so a fetched row is saved as existing
            // rather than inserted.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Fetch all the information from a data reader populated with attrib and value pairs.
        /// </summary>
        /// <param name="dr">A <see cref="NullableDataReader"/> object containing the maintenance history information.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(HistoryReasonIDProperty, dr.GetInt32("HistoryReasonID"));
            LoadProperty(RepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
            // Both IDs are filled from the same column, so after a load the original always equals
            // the current value.
            LoadProperty(OriginalRepairReasonIDProperty, dr.GetInt32("RepairReasonID"));
            // Must run last: the checksum covers the field values loaded above, and
            // CheckConcurrency compares a fresh copy against it.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Create a new database row from this TLMaintenanceHistory busines object.
        /// </summary>
        private void Child_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before the insert when a row with this repair reason already exists, so
                // each repair reason is stored at most once.
                CheckInsert(ReadProperty(RepairReasonIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintenanceHistoryInsert"))
                {
                    // The database assigns the new key and returns it through this output
                    // parameter.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_HistoryReasonID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));
                    // Throws unless rows were affected, so the key is read only after a successful
                    // insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLMaintenanceHistoryNew, this);
                    LoadProperty(HistoryReasonIDProperty, (int)cmd.Parameters["@p_HistoryReasonID"].Value);
                    LoadProperty(OriginalRepairReasonIDProperty, ReadProperty(RepairReasonIDProperty));
                    // Recomputed because HistoryReasonID has changed; otherwise the next delete
                    // would fail the concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Called by the server-side DataPortal to delete itself.
        /// </summary>
        private void Child_DeleteSelf()
        {
            Logger.Info("TLMaintenanceHistory DataPortal_DeleteSelf");
            // Deletes by this object's own key; the concurrency and foreign key checks run inside
            // DataPortal_Delete.
            DataPortal_Delete(ReadProperty(HistoryReasonIDProperty));
        }

        /// <summary>
        /// Called by the server-side DataPortal to delete the business object.
        /// </summary>
        /// <param name="historyReasonID">The History reason ID of the business object to delete.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int historyReasonID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws when the row is gone or its checksum differs from the one this object
                // loaded.
                CheckConcurrency(historyReasonID);
                // Refuses the delete while other rows still refer to this HistoryReasonID.
                if (Security.ForeignKeyInfoList.GetForeignKeyCount("HistoryReasonID", ReadProperty(HistoryReasonIDProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintenanceHistoryDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonID));
                    // Throws unless rows were affected by the delete.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLMaintenanceHistoryDelete, this);
                }
            }
        }
        #endregion
        #region Helping Methods

        private void CheckInsert(int repairReasonId)
        {
            var isExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintenanceHistoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", repairReasonId));
                    // Any non-null scalar, meaning at least one row, counts as an existing entry.
                    isExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExist)
            {
                // A duplicate raises DataPortalException, so the insert is never attempted.
                throw new DataPortalException(Common.StringResources.EntityExist, this);
            }
        }

        private void CheckConcurrency(int historyReasonID)
        {
            TLMaintenanceHistory curObject = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintenanceHistoryGet"))
                {
                    // Looks up by key, not by repair reason as CheckInsert does.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_HistoryReasonID", historyReasonID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The reader constructor computes the checksum the same way Fetch
                            // does, so the two values are comparable.
                            curObject = new TLMaintenanceHistory(dr);
                        }
                    }
                }
            }
            if (object.Equals(curObject, null))
            {
                // A missing row is reported separately from a changed row.
                throw new DataPortalException(String.Format(Common.StringResources.EntityNotExist, "TLMaintenanceHistory"), this);
            }
            // Any change in the stored fields changes the checksum, so the delete is refused if
            // someone else edited the row.
            if (this.ReadProperty(Crc32Property).Equals(curObject.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(Common.StringResources.ConcurrencyException, "TLMaintenanceHistory"), this);
            }
        }
        #endregion
    }
}
