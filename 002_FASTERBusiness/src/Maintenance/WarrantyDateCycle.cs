/*
 * Keeps the expiry-date record of one issue warranty and reads and writes it through the
 * Maint.WarrantyDateCycle stored procedures. A row is found by its issue warranty ID, either by
 * the data portal into this instance or, during checks, into a separate copy built by the reader
 * constructor. Child_Insert and Child_Update first copy the ID from the owning IssueWarranty.
 * Insert refuses a second row for the same warranty, while update and delete first compare a
 * checksum taken when the row was last loaded or written with one taken from a fresh read.
 * OriginalIssueWarrantyID and Crc32 hold that last-seen state and are reset after each load,
 * insert and update.
 */
#region "CSLA GENERATED FILE"

#region "Using statements"

using System;
using System.Linq;
using System.Security;
using System.Net;
using System.Data;
using Csla;
using Csla.Validation;
using FASTER.Application.Common;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using StringResources = FASTER.Application.Common.StringResources;
#endregion // Using statements

namespace FASTER.Business.Maintenance
{
    #region "WarrantyDateCycle Class"

    /// <summary>
    /// Instances come from the factory methods, the data portal or the reader constructor; the
    /// protected constructor blocks direct creation.
    /// </summary>
    [Serializable()]
    public class WarrantyDateCycle : BusinessBase<WarrantyDateCycle>
    {
        #region "Properties"

        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
        public int DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(new PropertyInfo<int>("IssueWarrantyID", "Issue Warranty ID"));
        public int IssueWarrantyID
        {
            get { return GetProperty(IssueWarrantyIDProperty); }
            set { SetProperty(IssueWarrantyIDProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> ExpireDateProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("ExpireDate", "Expire Date"));
        public DateTime ExpireDate
        {
            // The stored value is converted to local time on every read, so callers see local time
            // while the field keeps the converted value set below.
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
            set
            {
                
                // Stored through Function.ToUtc; SetParameters sends the field through
                // ReadProperty, so the database gets the converted value, and Fetch loads the
                // column back without converting it.
                SetProperty(ExpireDateProperty, Function.ToUtc(value));
            }
        }
        
        /// <summary>
        /// Holds the key as it was loaded so CheckUpdate can tell whether IssueWarrantyID was moved
        /// to another warranty. It has no setter and is set in Fetch, insert and update.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalIssueWarrantyIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalIssueWarrantyID", "Original Issue Warranty ID"));

        /// <summary>
        /// Read-only; only LoadProperty calls in Fetch, Child_Insert and Child_Update change it.
        /// </summary>
        public int OriginalIssueWarrantyID
        {
            get { return GetProperty(OriginalIssueWarrantyIDProperty); }
        }

        /// <summary>
        /// Kept out of CSLA undo snapshots, so cancelling edits does not restore an earlier
        /// checksum.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(new PropertyInfo<UInt32>("Crc32", "Checksum"));
        /// <summary>
        /// Read-only; it holds the checksum of the field values as last loaded or written and is
        /// what CheckConcurrency compares against.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion // "Properties"

        #region "Constructor"

        protected WarrantyDateCycle()
        {
            /* Use factory methods and do not use direct creation. */
        }

        internal WarrantyDateCycle(NullableDataReader rdr)
        {
            // Marks the instance as already in the database, so a save goes down the update or
            // delete path and not the insert path.
            this.MarkOld();
            Fetch(rdr);
        }
        #endregion // "Constructor"

        #region "Other Methods"
        #endregion

        #region "Authorization Rules"

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Checks if the current user can create a new WarrantyDateCycle object
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanAddObject()
        {
            // Returns true without any check, so every guard that calls it passes; the same holds
            // for the three methods below.
            return true;
        }

        /// <summary>
        /// Checks if the current user can retrieve WarrantyDateCycle properties
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can delete a WarrantyDateCycle object
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can change WarrantyDateCycle properties
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion // "Authorization Rules"

        #region "Factory Methods"

        internal static WarrantyDateCycle NewWarrantyDateCycle()
        {

            // Throws before the data portal is reached when adding is not allowed.
            if (!WarrantyDateCycle.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyDateCycle"));

            return DataPortal.Create<WarrantyDateCycle>();
        }

        internal static WarrantyDateCycle GetWarrantyDateCycle(int issueWarrantyID)
        {
            

            if (!WarrantyDateCycle.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyDateCycle"));
            // The issue warranty ID is the criteria that the data portal hands on to
            // DataPortal_Fetch.
            return DataPortal.Fetch<WarrantyDateCycle>(new object[1] { issueWarrantyID } );
        }

        /// <summary>
        /// With the second argument true, any call to this method is a compile error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteWarrantyDateCycle(int issueWarrantyID)
        {
            if (!WarrantyDateCycle.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyDateCycle"));
            DataPortal.Delete<WarrantyDateCycle>(new SingleCriteria<WarrantyDateCycle, int>(issueWarrantyID));
        }
        #endregion // "Factory Methods"

        #region "DataPortal Methods"

        public new WarrantyDateCycle Save()
        {
            // A deleted object needs delete rights and a new one needs add rights; all three
            // cases, deletes included, must also pass the edit check before base.Save runs.
            if (this.IsDeleted && !WarrantyDateCycle.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyDateCycle"));
            
            if (this.IsNew && !WarrantyDateCycle.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyDateCycle"));
            
            if (!WarrantyDateCycle.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "WarrantyDateCycle"));
            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side, with no database access.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Called by the server-side DataPortal to retrieve object initial property values from the database.
        /// </summary>
        /// <remarks>
        /// DataPortal_* methods are executed on the server. Use ConnectionManager class within DataPortal_* methods.
        /// </remarks>
        private void DataPortal_Fetch(int criteria)
        {
            // Loads this instance from the first row the Get procedure returns for the issue
            // warranty ID.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result throws with the WarrantyDateCycleGet message, so a
                        // fetched object always has a row behind it; any further rows are ignored.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyDateCycleGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            // No UTC conversion here; the column is loaded as stored.
            LoadProperty(ExpireDateProperty, rdr.GetDateTime("ExpireDate"));
            // The same column also seeds the original key, so right after a load CheckUpdate sees
            // no change of warranty.
            LoadProperty(OriginalIssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            
            // Taken last, after every field is loaded, so the checksum covers the values just
            // read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        private void Child_Insert(IssueWarranty parent)
        {
            // Takes the parent's ID before anything else, so the row is written under the owning
            // warranty.
            LoadProperty(IssueWarrantyIDProperty, parent.IssueWarrantyID);
            // A DateCycleID of zero or less skips the write entirely, and OriginalIssueWarrantyID
            // and Crc32 keep their old values.
            if (this.ReadProperty(DateCycleIDProperty) > 0)
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Throws EntityExist if the Get procedure already returns a row for this
                    // warranty, so each issue warranty has at most one date cycle row.
                    CheckInsert(ReadProperty(IssueWarrantyIDProperty));
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleInsert"))
                    {
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyDateCycleNew, this);
                        // Once the insert succeeds, the saved ID becomes the original and the
                        // checksum is retaken, so the next update compares against what was just
                        // written.
                        LoadProperty(OriginalIssueWarrantyIDProperty, ReadProperty(IssueWarrantyIDProperty));
                        // determine the checksum
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Shared by insert and update, which both take the same three parameters.
            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExpireDate", ReadProperty(ExpireDateProperty)));    
        }

        protected void Child_Update(IssueWarranty parent)
        {
            Logger.Info("WarrantyDateCycle Child_Update");
            // The parent's ID replaces the loaded one; if it differs from OriginalIssueWarrantyID,
            // CheckUpdate below treats the row as moved.
            LoadProperty(IssueWarrantyIDProperty, parent.IssueWarrantyID);

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before CheckUpdate and the update, so a row that is gone or was changed
                // elsewhere stops the save with nothing written.
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));
                // For example, if the original is 12 and the parent now has 15, this throws when a
                // row for 15 already exists.
                CheckUpdate(ReadProperty(IssueWarrantyIDProperty));
                // Attempt to update record
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleUpdate"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyDateCycleUpdate, this);
                    // After a successful update, the original key and the checksum are reset to
                    // the saved state.
                    LoadProperty(OriginalIssueWarrantyIDProperty, ReadProperty(IssueWarrantyIDProperty));
                    // determine the checksum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        private void Child_DeleteSelf()
        {
            // Deleting itself follows the same path as a delete started by the parent.
            Child_Delete();
        }

        private void Child_Delete()
        {
            // The concurrency check comes first, so a row that changed since it was loaded is not
            // deleted.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Database concurrency check
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleDelete"))
                {
                    // The row is removed by issue warranty ID alone.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyDateCycleDelete, this);
                }
            }
        }

        #endregion

        #region "Other Methods"

        private void CheckConcurrency(int issueWarrantyID)
        {
            // Stays null when the Get procedure returns no row for this ID.
            WarrantyDateCycle tmp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", issueWarrantyID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // The reader constructor computes the copy's checksum from the current row
                        // in the database.
                        if (rdr.Read())
                            tmp = new WarrantyDateCycle(rdr);
                    }
                }
            }

            // A missing row throws EntityNotExist, which is a different error from a checksum
            // mismatch.
            if (object.Equals(tmp, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "WarrantyDateCycle"), this);

            // A checksum different from the one stored at the last load or write means the row
            // changed elsewhere, and the save stops with ConcurrencyException.
            if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "WarrantyDateCycle"), this);
        }

        private void CheckInsert(int issueWarrantyID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", issueWarrantyID));
                    // ExecuteScalar returns null when the procedure yields no rows, so any
                    // returned value counts as an existing row.
                    exists = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int issueWarrantyID)
        {
            // When GetChangeState reports the original and new IDs as Unchanged, there is no move
            // to check and the method returns at once.
            if (Function.GetChangeState(ReadProperty(OriginalIssueWarrantyIDProperty), issueWarrantyID).Equals(ChangeState.Unchanged))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleGet"))
                {
                    // A changed ID is checked the same way as an insert, so a row cannot be moved
                    // onto a warranty that already has one.
                    CheckInsert(issueWarrantyID);
                }
            }
        }

        #endregion
    }
    
    #endregion // "WarrantyDateCycle Class"
}

#endregion // "CSLA GENERATED FILE"
