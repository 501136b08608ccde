/*
 * Loads and saves a part's inventory cycle number as a CSLA editable object, with an optimistic
 * concurrency check. Get sends the part ID through the data portal to DataPortal_Fetch, which
 * reads one row with Inventory.CycleNumberGet; Fetch then stores a checksum of the loaded fields
 * in Crc32. Save, or Child_Update when a parent list saves it, runs DataPortal_Update. That method
 * first has CheckConcurrency re-read the row and compare checksums. Only then does it run
 * Inventory.CycleNumberUpdate and refresh Crc32 from the values just written.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Security;
using Csla.Validation;
using System.Reflection;

namespace FASTER.Business.Part
{
    [Serializable]
    public class InventoryCycleNumber : BusinessBase<InventoryCycleNumber>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<int> CycleNumberProperty = RegisterProperty<int>(c => c.CycleNumber);
        public int CycleNumber
        {
            get { return GetProperty(CycleNumberProperty); }
            set { SetProperty(CycleNumberProperty, value); }
        }

        /// <summary>
        /// Has no setter, so it changes only through LoadProperty: at the end of Fetch and after a
        /// successful update, both times from Function.GetChecksum over the field manager.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Factory Methods

        private InventoryCycleNumber()
        {
            /* require use of factory method */
        }


        /// <summary>
        /// Builds an instance from a reader already positioned on a row; MarkOld flags it as
        /// existing and unchanged, so a later Save goes to DataPortal_Update rather than an insert.
        /// </summary>
        internal InventoryCycleNumber(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Csla.Core.IManageProperties Overrides

        /// <summary>
        /// CSLA uses the part ID as this object's identity, so two instances for the same part
        /// compare as the same item.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartIDProperty);
        }

        #endregion

        #region Authorization

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static InventoryCycleNumber Get(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryCycleNumber"));

            // The part ID becomes the criteria passed to DataPortal_Fetch(int).
            return DataPortal.Fetch<InventoryCycleNumber>(partID);
        }

        public new InventoryCycleNumber Save()
        {
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "InventoryCycleNumber"));

            return base.Save();
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.CycleNumberGet"))
                {
                    cmd.Parameters.Add(
                        cm.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A part with no cycle number row fails the fetch instead of returning an
                        // object with default values.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(
                                ExceptionResources.PartIdentificationGet,
                                this);
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // Runs before the update command is created, so a stale copy throws before
                // anything is written inside the transaction scope.
                CheckConcurrency(ReadProperty(PartIDProperty));

                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.CycleNumberUpdate"))
                {
                    cmd.Parameters.Add(
                        cm.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));

                    cmd.Parameters.Add(
                        cm.CreateParameter("@p_CycleNumber", ReadProperty(CycleNumberProperty)));

                    cmd.Parameters.Add(
                        cm.CreateParameter("@p_ContextInfo",
                        Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartIdentificationUpdate, this);

                    // Recomputes the checksum from the values now saved, so a second Save on this
                    // same object compares against the new database state rather than the
                    // originally fetched one.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Lets a parent list save this object as a child through the same concurrency check and
        /// update path.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            DataPortal_Update();
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(CycleNumberProperty, dr.GetInt32("CycleNumber"));
            // Must come after the two loads above so the checksum covers the values just read from
            // the row.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Re-reads the current row through the internal constructor, whose Fetch computes the
        /// checksum the same way this object's did. Editing CycleNumber never touches Crc32, so the
        /// comparison is between the checksum taken at fetch and the row as it stands now. For
        /// example, if this copy fetched cycle 3 and another user has since saved 4, the two
        /// checksums come from different values, so the check throws the concurrency exception. If
        /// the row is gone, it throws the not-exist error instead.
        /// </summary>
        private void CheckConcurrency(int partID)
        {
            InventoryCycleNumber latest = null;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.CycleNumberGet"))
                {
                    cmd.Parameters.Add(
                        cm.CreateParameter("@p_PartID", partID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            latest = new InventoryCycleNumber(dr);
                    }
                }
            }

            if (object.Equals(latest, null))
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "InventoryCycleNumber"),
                    this);

            if (ReadProperty(Crc32Property).Equals(latest.Crc32).Equals(false))
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException, "InventoryCycleNumber"),
                    this);
        }

        #endregion
    }
}
