using System;
using System.Data;
using System.Security;
using System.Security.Permissions;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Part
{

    #region PartMergeInfoList
    /// <summary>
    /// This is a read only list of Part Merge business objects.
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable()]
    public class PartMergeInfoList : ReadOnlyListBase<PartMergeInfoList, PartMergeInfo>
    {
        #region Constructors
        /// <summary>
        /// The private constructor forces callers to use GetInfoList, and it lets the data portal
        /// create the list.
        /// </summary>
        private PartMergeInfoList()
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the current user has the permission to get detailed information about PartMergeInfoList object.
        /// </summary>
        /// <returns>True if the user has permission, otherwise, false</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so neither GetInfoList overload currently throws.
            return true;
        }

        /// <summary>
        /// Method to get a list of PartMergeInfo.  
        /// </summary>
        /// <returns>An PartMergeInfoList of the requested list of PartMergeInfo objects</returns>
        public static PartMergeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "PartMergeInfoList"));
            // With no criteria, the data portal calls the parameterless DataPortal_Fetch, which
            // runs the procedure without any parameters.
            return DataPortal.Fetch<PartMergeInfoList>();
        }

        /// <summary>
        /// Method to get a list of PartMergeInfo.  
        /// </summary>
        /// <param name="partID">Part ID to get the Merge Parts from</param>
        /// <returns>An PartMergeInfoList of the requested list of PartMergeInfo objects</returns>
        public static PartMergeInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "PartMergeInfoList"));
            // The partID is passed as the criteria and is routed to DataPortal_Fetch(int), which
            // filters by @p_PartID.
            return DataPortal.Fetch<PartMergeInfoList>(partID);
        }

        /// <summary>
        /// Overloaded. Gets list of PartMergeInfo objects.
        /// </summary>
        protected void DataPortal_Fetch()
        {
            // Change events are switched off and the list is unlocked so Add can run during
            // loading. Both are restored at the end, which leaves the list read-only for callers.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameter is added, so the rows returned depend on how Inventory.PartMergeGet
                // handles parameters that are left out.
                using (CommandWrapper command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            this.Add(new PartMergeInfo(dr));
                    }
                }
            }
            // This is not in a finally block. If the reader throws, the list stays writable and
            // silent, but the exception still propagates, so the caller never gets that list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Overloaded. Gets list of PartMergeInfo objects.
        /// </summary>
        /// <param name="criteria">Criteria</param>
        protected void DataPortal_Fetch(int criteria)
        {
            // The reason is the same as in the parameterless fetch: Add is only allowed while
            // IsReadOnly is false.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeGet"))
                {
                    // The filter is by part, not by merge ID. This is the same procedure that
                    // PartMergeInfo calls with @p_PartMergeID.
                    command.Parameters.Add(globalManager.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // If the procedure returns no rows, the result is an empty list, not an
                        // exception.
                        while (dr.Read())
                            this.Add(new PartMergeInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
    #endregion
}
