/*
 * Keeps the meter-reading expiry of one issue warranty, the reading paired with a meter type, and
 * reads and writes it through the Maint.WarrantyMeterCycle stored procedures. Rows are found by
 * issue warranty ID, either into this instance by the data portal or into a separate copy during
 * checks. Child_Insert and Child_Update first copy the ID from the owning IssueWarranty. Insert
 * refuses a duplicate row for that warranty, and update and delete first compare a stored checksum
 * with one taken from a fresh read. OriginalIssueWarrantyID and Crc32 carry the last-seen state
 * and are reset after each load, insert and update.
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
    #region "WarrantyMeterCycle Class"

    /// <summary>
    /// Instances come from the factory methods, the data portal or the reader constructor; the
    /// protected constructor blocks direct creation.
    /// </summary>
    [Serializable()]
    public class WarrantyMeterCycle : BusinessBase<WarrantyMeterCycle>
    {
        #region "Properties"

        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("MeterTypeID", "MeterType ID"));
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(new PropertyInfo<int>("IssueWarrantyID", "Issue Warranty ID"));
        public int IssueWarrantyID
        {
            get { return GetProperty(IssueWarrantyIDProperty); }
            set { SetProperty(IssueWarrantyIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ExpireReadingProperty = RegisterProperty<int>(new PropertyInfo<int>("ExpireReading", "Expire Reading"));
        public int ExpireReading
        {
            get { return GetProperty(ExpireReadingProperty); }
            set { SetProperty(ExpireReadingProperty, value); }
        }
        
        /// <summary>
        /// Holds the issue warranty ID as last loaded or saved, so CheckUpdate can tell whether the
        /// row is being moved to another warranty; it has no setter.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalIssueWarrantyIDProperty = RegisterProperty<int>(new PropertyInfo<int>("OriginalIssueWarrantyID", "Original Issue Warranty ID"));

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
        /// Read-only; it is the checksum that CheckConcurrency compares with a fresh read.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion // "Properties"

        #region "Constructor"

        protected WarrantyMeterCycle()
        {
            /* Use factory methods and do not use direct creation. */
        }

        internal WarrantyMeterCycle(NullableDataReader rdr)
        {
            // Marks the instance as already in the database, so saving it goes down the update or
            // delete path.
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
        /// Checks if the current user can create a new WarrantyMeterCycle object
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanAddObject()
        {
            // Returns true without any check, so every guard that calls it passes; the same holds
            // for the other three permission methods.
            return true;
        }

        /// <summary>
        /// Checks if the current user can retrieve WarrantyMeterCycle properties
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can delete a WarrantyMeterCycle object
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can change WarrantyMeterCycle properties
        /// </summary>
        /// <returns>A value indicating whether the user is allowed to perform the action or not.</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion // "Authorization Rules"

        #region "Factory Methods"

        internal static WarrantyMeterCycle NewWarrantyMeterCycle()
        {

            // Throws before the data portal is reached when adding is not allowed.
            if (!WarrantyMeterCycle.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyMeterCycle"));

            return DataPortal.Create<WarrantyMeterCycle>();
        }

        internal static WarrantyMeterCycle GetWarrantyMeterCycle(int issueWarrantyID)
        {
            

            if (!WarrantyMeterCycle.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyMeterCycle"));
            // The issue warranty ID is the criteria that the data portal hands on to
            // DataPortal_Fetch.
            return DataPortal.Fetch<WarrantyMeterCycle>(new object[1] { issueWarrantyID } );
        }

        /// <summary>
        /// With the second argument true, any call to this method fails to compile.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteWarrantyMeterCycle(int issueWarrantyID)
        {
            if (!WarrantyMeterCycle.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyMeterCycle"));
            DataPortal.Delete<WarrantyMeterCycle>(new SingleCriteria<WarrantyMeterCycle, int>(issueWarrantyID));
        }
        #endregion // "Factory Methods"

        #region "DataPortal Methods"

        public new WarrantyMeterCycle Save()
        {
            // A deleted object needs delete rights and a new one needs add rights; the edit check
            // applies in all three cases, deletes included.
            if (this.IsDeleted && !WarrantyMeterCycle.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "WarrantyMeterCycle"));
            
            if (this.IsNew && !WarrantyMeterCycle.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "WarrantyMeterCycle"));
            
            if (!WarrantyMeterCycle.CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "WarrantyMeterCycle"));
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
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // No row throws with the WarrantyMeterCycleGet message; when there are
                        // several rows, only the first is loaded.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyMeterCycleGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            LoadProperty(ExpireReadingProperty, rdr.GetInt32("ExpireReading"));
            // The same column also seeds the original key, so right after a load no change of
            // warranty is seen.
            LoadProperty(OriginalIssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            
            // Taken after all fields are loaded, so the checksum reflects the row as read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        private void Child_Insert(IssueWarranty parent)
        {
            // The parent's ID is applied first, so the row is written under the owning warranty.
            LoadProperty(IssueWarrantyIDProperty, parent.IssueWarrantyID);
            // A MeterTypeID of zero or less skips the insert completely, so no row is written and
            // the original key and checksum are left as they were.
            if (this.ReadProperty(MeterTypeIDProperty) > 0)
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Throws EntityExist when the warranty already has a meter cycle row, so each
                    // warranty has at most one.
                    CheckInsert(ReadProperty(IssueWarrantyIDProperty));
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleInsert"))
                    {
                        SetParameters(ctx, cmd);
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyMeterCycleNew, this);
                        // After the insert, the saved ID and a new checksum become the baseline
                        // for the next update or delete.
                        LoadProperty(OriginalIssueWarrantyIDProperty, ReadProperty(IssueWarrantyIDProperty));
                        // determine the checksum
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Insert and update share these three parameters.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExpireReading", ReadProperty(ExpireReadingProperty)));    
        }

        protected void Child_Update(IssueWarranty parent)
        {
            Logger.Info("WarrantyMeterCycle DataPortal_Update");
            // If the parent's ID differs from OriginalIssueWarrantyID, CheckUpdate below treats
            // the row as moved.
            LoadProperty(IssueWarrantyIDProperty, parent.IssueWarrantyID);

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Both checks run before the update procedure, so a failed check leaves the
                // database untouched.
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));
                // For example, if the original is 7 and the parent now has 9, this throws when
                // warranty 9 already has a row.
                CheckUpdate(ReadProperty(IssueWarrantyIDProperty));
                // Attempt to update record
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleUpdate"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyMeterCycleUpdate, this);
                    // A successful update resets the original key and the checksum to the state
                    // just saved.
                    LoadProperty(OriginalIssueWarrantyIDProperty, ReadProperty(IssueWarrantyIDProperty));
                    // determine the checksum
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        
        private void Child_DeleteSelf()
        {
            // Deleting itself uses the same path as a delete started by the parent.
            Child_Delete();
        }

        private void Child_Delete()
        {
            // The concurrency check runs first, so a row edited elsewhere since it was loaded is
            // not deleted.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Database concurrency check
                CheckConcurrency(ReadProperty(IssueWarrantyIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleDelete"))
                {
                    // The row is removed by issue warranty ID alone.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", ReadProperty(IssueWarrantyIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.WarrantyMeterCycleDelete, this);
                }
            }
        }

        #endregion

        #region "Other Methods"

        private void CheckConcurrency(int issueWarrantyID)
        {
            // Stays null when no row comes back for the ID.
            WarrantyMeterCycle tmp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", issueWarrantyID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            tmp = new WarrantyMeterCycle(rdr);
                    }
                }
            }

            // A missing row throws EntityNotExist, which is separate from a checksum mismatch.
            if (object.Equals(tmp, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "WarrantyMeterCycle"), this);

            // Differing checksums mean the row changed since this instance last loaded or wrote
            // it, and the save stops with ConcurrencyException.
            if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "WarrantyMeterCycle"), this);
        }

        private void CheckInsert(int issueWarrantyID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IssueWarrantyID", issueWarrantyID));
                    // ExecuteScalar returns null only when no row comes back, so any value counts
                    // as an existing row.
                    exists = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int issueWarrantyID)
        {
            // When GetChangeState reports the original and new IDs as Unchanged, the method
            // returns without touching the database.
            if (Function.GetChangeState(ReadProperty(OriginalIssueWarrantyIDProperty), issueWarrantyID).Equals(ChangeState.Unchanged))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleGet"))
                {
                    // A changed ID gets the same duplicate check as an insert, so a row cannot be
                    // moved onto a warranty that already has a meter cycle.
                    CheckInsert(issueWarrantyID);
                }
            }
        }

        #endregion
    }
    
    #endregion // "WarrantyMeterCycle Class"
}

#endregion // "CSLA GENERATED FILE"
