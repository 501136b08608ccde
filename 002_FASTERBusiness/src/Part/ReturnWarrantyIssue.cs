/*
 * Represents one quantity link between a return warranty and an issue warranty, created, fetched,
 * inserted and deleted through CSLA data portal methods that call Inventory stored procedures.
 * Create records the current user, and Fetch and Insert both finish by storing a checksum of the
 * field values in Crc32. The static Can* checks gate the factories and Save, but each one returns
 * true, so none of those SecurityExceptions can currently be raised. Deletion, both for a marked
 * object and through DeleteReturnWarrantyIssue, is keyed by ReturnWarrantyID rather than by this
 * row's own ID.
 */
using Csla;
using System;
using System.Security;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Rules;
namespace FASTER.Business.Part
{
    [Serializable]
    public class ReturnWarrantyIssue : BusinessBase<ReturnWarrantyIssue>
    {
        #region Properties

        /// <summary>
        /// Read-only key, filled from the fetched row or from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ReturnWarrantyIssueIDProperty = RegisterProperty<int>(c => c.ReturnWarrantyIssueID);
        public int ReturnWarrantyIssueID
        {
            get { return GetProperty(ReturnWarrantyIssueIDProperty); }
        }
        private static readonly PropertyInfo<int> ReturnWarrantyIDProperty = RegisterProperty<int>(c => c.ReturnWarrantyID);
        public int ReturnWarrantyID
        {
            get { return GetProperty(ReturnWarrantyIDProperty); }
            set { SetProperty(ReturnWarrantyIDProperty, value); }
        }
        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(c => c.IssueWarrantyID);
        public int IssueWarrantyID
        {
            get { return GetProperty(IssueWarrantyIDProperty); }
            set { SetProperty(IssueWarrantyIDProperty, value); }
        }
        private static readonly PropertyInfo<decimal> ReturnQtyProperty = RegisterProperty<decimal>(c => c.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }
        /// <summary>
        /// Read-only; set only in DataPortal_Create from the current user and not read from the row
        /// in Fetch.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        /// <summary>
        /// Checksum of the field values as of the last fetch or insert.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Public, so callers can also build an instance directly without DataPortal_Create, in
        /// which case CreatedUserID stays 0.
        /// </summary>
        public ReturnWarrantyIssue()
        { }

        /// <summary>
        /// Expects a reader already on a row; MarkOld makes a later Save update or delete, and the
        /// object is not marked as a child.
        /// </summary>
        internal ReturnWarrantyIssue(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Authorization

        /// <summary>
        /// Each Can* method returns true, so every permission check in this class passes.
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

        #region Factory

        public static ReturnWarrantyIssue NewReturnWarrantyIssue()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnWarrantyIssue"));
            }

            return DataPortal.Create<ReturnWarrantyIssue>();
        }

        public static ReturnWarrantyIssue Get(int returnWarrantyIssueID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReturnWarrantyIssue"));
            }

            return DataPortal.Fetch<ReturnWarrantyIssue>(returnWarrantyIssueID);
        }

        /// <summary>
        /// Checks run in order delete, add, then edit; the edit check applies to every save, new
        /// and deleted objects included.
        /// </summary>
        public ReturnWarrantyIssue Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ReturnWarrantyIssue"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ReturnWarrantyIssue"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ReturnWarrantyIssue"));
            }

            return base.Save();
        }
        #endregion

        #region DataAccess

        /// <summary>
        /// Runs on the calling side with no database call; it records who created the object and
        /// evaluates the business rules so broken-rule state is known before editing.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyIssueGet"))
                {
                    // Set up your Input Parameters
                    cmd.Parameters.Add(cnn.CreateParameter("@p_ReturnWarrantyIssueID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row raises a DataPortalException.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ReturnWarrantyIssueGet, this);
                        }
                    } // disposes reader
                } // disposes command
            }  // disposes connection
        }

        /// <summary>
        /// Handle the Fetch for the Csla framework
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            // Map your data reader to the local variable or the property - use LoadProperty() if you have a data reader with static column names 
            LoadProperty(ReturnWarrantyIssueIDProperty, rdr.GetInt32("ReturnWarrantyIssueID"));
            LoadProperty(ReturnWarrantyIDProperty, rdr.GetInt32("ReturnWarrantyID"));
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            LoadProperty(ReturnQtyProperty, rdr.GetDecimal("ReturnQty"));
            // Checksum taken after all four fields are loaded.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Insert the data - note: use CommandWrapper instead of SqlCommand to enable O/R tier-to-tier support.

            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyIssueInsert"))
                {
                    // BypassPropertyChecks lets the getters read values without authorization or
                    // rule checks while the parameters are built.
                    using (BypassPropertyChecks)
                    {
                        // Set up your Input Parameters
                        cmd.Parameters.Add(cnn.CreateOutParameter("@p_ReturnWarrantyIssueID", DbType.Int32));
                        cmd.Parameters.Add(cnn.CreateParameter("@p_ReturnWarrantyID", ReturnWarrantyID));
                        cmd.Parameters.Add(cnn.CreateParameter("@p_IssueWarrantyID", IssueWarrantyID));
                        cmd.Parameters.Add(cnn.CreateParameter("@p_ReturnQty", ReturnQty));
                    }

                    // Throws when the affected-row check fails, before the output ID is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReturnWarrantyNew, this);

                    LoadProperty(ReturnWarrantyIssueIDProperty, (int)cmd.Parameters["@p_ReturnWarrantyIssueID"].Value);
                    // The checksum is recomputed after the ID is loaded, so it reflects the saved
                    // state.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                } // disposes command
            } // disposes connection
        }

        /// <summary>
        /// Used when a marked-deleted object is saved; it passes ReturnWarrantyID, not
        /// ReturnWarrantyIssueID, to the same delete path the static method uses.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("ReturnWarrantyIssue DataPortal_DeleteSelf");
            using (BypassPropertyChecks)
            {
                DataPortal_Delete(ReturnWarrantyID);
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "Inventory.ReturnWarrantyIssueDelete"))
                {
                    // Set up your Input Parameters
                    cmd.Parameters.Add(cnn.CreateParameter("@p_ReturnWarrantyID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ReturnWarrantyIssueDelete, this);
                } // disposes command
            } // disposes connection
        }

        /// <summary>
        /// Deletes directly by return warranty ID without fetching the object first, so no checksum
        /// comparison is made.
        /// </summary>
        public static void DeleteReturnWarrantyIssue(int returnWarrantyID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ReturnWarrantyIssueDelete, "ReturnWarrantyIssue"));
            }

            DataPortal.Delete<ReturnWarrantyIssue>(returnWarrantyID);
        }
        #endregion // Data Access
    }
}
