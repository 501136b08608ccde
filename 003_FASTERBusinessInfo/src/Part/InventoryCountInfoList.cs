/*
 * Loads read-only lists of InventoryCountInfo rows for four kinds of inventory query, with each
 * query picked by the type of criteria object passed to DataPortal.Fetch. Each public factory
 * checks CanGetObject and wraps its arguments in a criteria object, and the data portal routes
 * that object to the DataPortal_Fetch overload for its type. Every overload follows the same
 * order: it suspends list-changed events, unlocks the list, runs one stored procedure with the
 * criteria and the current user ID, and adds one item per reader row. It then locks the list and
 * restores the events. The physical and cyclical fetches build items that read PartStatus, and the
 * previous-cycle and reset fetches build items without it.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class InventoryCountInfoList : ReadOnlyListBase<InventoryCountInfoList, InventoryCountInfo>
    {
        /// <summary>
        /// The constructor is private, so lists come only from the static factories through the
        /// data portal.
        /// </summary>
        private InventoryCountInfoList()
        { /* Require use of factory methods */ }

        /// <summary>
        /// This returns true unconditionally, so the SecurityException checks in the factories are
        /// not reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passes the caller's criteria straight to the portal. If the criteria was built with its
        /// full constructor, its last-inventory date range has already gone through Function.ToUtc.
        /// </summary>
        public static InventoryCountInfoList GetResultsInfoList(PhysicalInventoryCriteria physicalInventoryCriteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryCountInfoList"));

            return DataPortal.Fetch<InventoryCountInfoList>(physicalInventoryCriteria);
        }

        /// <summary>
        /// Builds a CyclicalInventoryCriteria, so the portal runs the CyclicalInventoryGet
        /// overload. The other GetInfoList overloads share this name but build other criteria
        /// types, so they reach other stored procedures.
        /// </summary>
        public static InventoryCountInfoList GetInfoList(string storeroom, int? cycleNumber, bool? cyclicalIncludeNonStockParts,
            bool includeClosedOrObsoletedParts, bool includePartsWithZeroQuantity)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryCountInfoList"));

            var cyclicalInventoryCriteria = new CyclicalInventoryCriteria(storeroom, cycleNumber, cyclicalIncludeNonStockParts,
                includeClosedOrObsoletedParts, includePartsWithZeroQuantity);
            return DataPortal.Fetch<InventoryCountInfoList>(cyclicalInventoryCriteria);
        }

        /// <summary>
        /// Builds a PreviousCycleCriteria, which stores null instead of true when
        /// includeNonStockParts is true.
        /// </summary>
        public static InventoryCountInfoList GetInfoList(string storeroom, bool includeNonStockParts)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryCountInfoList"));

            var previousCycleCriteria = new PreviousCycleCriteria(storeroom, includeNonStockParts);
            return DataPortal.Fetch<InventoryCountInfoList>(previousCycleCriteria);
        }

        /// <summary>
        /// Routes to the ResetCyclicalInventory overload, sending only the storeroom and the
        /// current user ID.
        /// </summary>
        public static InventoryCountInfoList GetInfoList(string storeroom)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "InventoryCountInfoList"));

            var resetCyclicalInventoryCriteria = new ResetCyclicalInventoryCriteria(storeroom);
            return DataPortal.Fetch<InventoryCountInfoList>(resetCyclicalInventoryCriteria);
        }

        private void DataPortal_Fetch(PhysicalInventoryCriteria physicalInventoryCriteria)
        {
            // Events are switched off and IsReadOnly is cleared because the list must be writable
            // for Add; both are restored after loading. If the procedure throws, the restore lines
            // are skipped, the exception goes to the caller, and this list is not returned.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PhysicalInventoryGet"))
                {

                    cmd.Parameters.Add(connManager.CreateParameter("@p_Storeroom", physicalInventoryCriteria.Storeroom));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartStockTypeID", physicalInventoryCriteria.PartStockTypeID));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartCategory", physicalInventoryCriteria.PartCategory));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartTypeID", physicalInventoryCriteria.PartTypeID));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartNumberFrom", physicalInventoryCriteria.PartNumberFrom));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartNumberTo", physicalInventoryCriteria.PartNumberTo));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_BinLocationFrom", physicalInventoryCriteria.BinLocationFrom));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_BinLocationTo", physicalInventoryCriteria.BinLocationTo));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_LastInventoryDateFrom", physicalInventoryCriteria.LastInventoryDateFrom));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_LastInventoryDateTo", physicalInventoryCriteria.LastInventoryDateTo));
                    // The user ID comes from Function.GetCurrentUserID at fetch time, not from the
                    // criteria object.
                    cmd.Parameters.Add(connManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_IncludeClosedOrObsoleteParts", physicalInventoryCriteria.IncludeClosedOrObsoleteParts));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_ZeroInStock", physicalInventoryCriteria.IncludePartsWithZeroQuantity));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_ItemNotCountedSinceDate", physicalInventoryCriteria.ItemNotCountedSinceDate));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Zero rows give an empty list rather than an error, unlike the
                        // single-item fetch. Each item is built with isPartStatus true, so
                        // PartStatus is read from every row.
                        while (dr.Read())
                        { this.Add(new InventoryCountInfo(dr, true)); }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(CyclicalInventoryCriteria cyclicalInventoryCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.CyclicalInventoryGet"))
                {
                    // @p_Storeroom is added only when the storeroom has non-whitespace text; a
                    // null, empty or blank storeroom sends no such parameter at all.
                    if (!string.IsNullOrWhiteSpace(cyclicalInventoryCriteria.Storeroom))
                    { cmd.Parameters.Add(connManager.CreateParameter("@p_Storeroom", cyclicalInventoryCriteria.Storeroom)); }

                    cmd.Parameters.Add(connManager.CreateParameter("@p_CycleNumber", cyclicalInventoryCriteria.CycleNumber));
                    // CyclicalIncludeNonStockParts is a nullable bool, so null can be passed
                    // through to the parameter here.
                    cmd.Parameters.Add(connManager.CreateParameter("@p_IncludeNonStockType", cyclicalInventoryCriteria.CyclicalIncludeNonStockParts));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_IncludeClosedOrObsoleteParts", cyclicalInventoryCriteria.IncludeClosedObsoletedParts));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_ZeroInStock", cyclicalInventoryCriteria.IncludePartsWithZeroQuantity));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Built with isPartStatus true, like the physical inventory rows.
                            InventoryCountInfo partLocationInfo = new InventoryCountInfo(dr, true);
                            this.Add(partLocationInfo);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(PreviousCycleCriteria previousCycleCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PreviousStoreroomGet"))
                {
                    cmd.Parameters.Add(connManager.CreateParameter("@p_Storeroom", previousCycleCriteria.Storeroom));
                    // IncludeNonStock is either false or null, never true, because of how
                    // PreviousCycleCriteria stores it.
                    cmd.Parameters.Add(connManager.CreateParameter("@p_IncludeNonStock", previousCycleCriteria.IncludeNonStock));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Uses the constructor without PartStatus, so these items keep
                            // PartStatus null.
                            InventoryCountInfo partLocationInfo = new InventoryCountInfo(dr);
                            this.Add(partLocationInfo);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(ResetCyclicalInventoryCriteria resetCyclicalInventoryCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connManager.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ResetCyclicalInventory"))
                {
                    // Unlike the cyclical fetch, this fetch passes a blank or null storeroom as a
                    // parameter instead of leaving it out.
                    cmd.Parameters.Add(connManager.CreateParameter("@p_Storeroom", resetCyclicalInventoryCriteria.Storeroom));

                    cmd.Parameters.Add(connManager.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Rows are loaded the same way as previous-cycle rows, with PartStatus
                            // left null.
                            InventoryCountInfo partLocationInfo = new InventoryCountInfo(dr);
                            this.Add(partLocationInfo);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

    }
}
