/*
 * Loads warranty claim notes as a read-only list of WarrantyClaimNoteInfo. Both GetInfoList
 * overloads check CanGetObject and then fetch through Csla.DataPortal. The parameterless overload
 * runs Asset.WarrantyClaimNoteGet with no parameters. The int overload passes the claim ID as
 * @p_WarrantyClaimID. Each row read becomes one item through WarrantyClaimNoteInfo's reader
 * constructor.
 */
using System;
using System.Data;
using System.Security.Principal;
using SqlDbType = System.Data.SqlDbType;
using DataPortal = Csla.DataPortal;
using FASTER.Application.Common;
using Csla;


namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Represents a list of WarrantyClaimNoteInfo objects.
    /// <br/>
    /// Types: Info
    /// </summary>
    [Serializable()]
    public class WarrantyClaimNoteInfoList : ReadOnlyListBase<WarrantyClaimNoteInfoList, WarrantyClaimNoteInfo>
    {
        #region Security

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Gets a WarrantyClaimNoteInfoList
        /// </summary>
        /// <returns>a WarrantyClaimNote info generic list object</returns>
        public static WarrantyClaimNoteInfoList GetInfoList()
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimNoteInfoList"));
            return DataPortal.Fetch<WarrantyClaimNoteInfoList>();
        }

        /// <summary>
        /// This overload's warrantyClaimID becomes the criteria for DataPortal_Fetch(int).
        /// </summary>
        public static WarrantyClaimNoteInfoList GetInfoList(int warrantyClaimID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimNoteInfoList"));
            return Csla.DataPortal.Fetch<WarrantyClaimNoteInfoList>(warrantyClaimID);
        }


        #endregion
        #region Data Access
        private WarrantyClaimNoteInfoList()
        {
        }

        /// <summary>
        /// A query that returns no rows leaves the list empty rather than throwing.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the flag is lowered during
            // loading. Change events are also switched off so that no event fires for each row
            // added.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new WarrantyClaimNoteInfo(dr));
                        }
                    }
                }

            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same loading pattern as the parameterless fetch, but only rows for the given claim ID
        /// are requested from the procedure.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimNoteGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_WarrantyClaimID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new WarrantyClaimNoteInfo(dr));
                        }
                    }
                }

            }
            // Restoring both flags seals the list against changes by callers and turns change
            // notifications back on.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
