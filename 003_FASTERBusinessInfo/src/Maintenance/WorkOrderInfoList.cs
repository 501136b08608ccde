/*
 * Loads read-only lists of WorkOrderInfo rows through the CSLA data portal, with four ways to
 * choose which work orders come back. Each public GetInfoList overload checks CanGetObject and
 * then passes a criteria value of a different type to DataPortal.Fetch. The portal picks the
 * private DataPortal_Fetch overload whose parameter type matches: an int asset ID, a Criteria
 * object, a DoubleCriteria of two bools, or an AssetDepartmentCriteria. Every fetch opens a
 * multi-tenant connection, runs a stored procedure and adds one WorkOrderInfo per row, with the
 * list made writable and its change events turned off only while it is filled.
 */
using System;
using Csla;
using System.Security;
using System.ComponentModel;
using System.Linq;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// WorkOrderInfoList (read only list).<br/>
    /// This is a generated base class of <see cref="WorkOrderInfoList"/> business object.
    /// </summary>
    [Serializable]
    public class WorkOrderInfoList : ReadOnlyListBase<WorkOrderInfoList, WorkOrderInfo>
    {
        #region Criteria
        /// <summary>
        /// The type of this class routes DataPortal.Fetch to DataPortal_Fetch(Criteria). Its three
        /// search values are fixed when it is constructed and exposed only through getters.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Nullable so that a search need not name a shop. The value is handed to
            /// CreateParameter as given, null included.
            /// </summary>
            private readonly int? _maintShopID;
            private readonly string _assetNumber;
            private readonly string _license;
            public int? MaintShopID { get { return this._maintShopID; } }
            public string AssetNumber { get { return this._assetNumber; } }
            public string License { get { return _license; } }

            public Criteria(int? maintShopID, string assetNumber, string license)
            {
                _maintShopID = maintShopID;
                _assetNumber = assetNumber;
                _license = license;
            }
        }
        #endregion

        #region AssetDepartmentCriteria

        /// <summary>
        /// Its type selects DataPortal_Fetch(AssetDepartmentCriteria). The status is held as text
        /// because the factory passes WorkOrderStatus.ToString(), so the procedure receives the
        /// enum member's name, not its number.
        /// </summary>
        private class AssetDepartmentCriteria
        {
            private readonly string _assetDepartment;
            private readonly string _workOrderStatus;
            public string AssetDepartment { get { return this._assetDepartment; } }
            public string WorkOrderStatus { get { return this._workOrderStatus; } }

            public AssetDepartmentCriteria(string assetDepartment, string workOrderStatus)
            {
                this._assetDepartment = assetDepartment;
                this._workOrderStatus = workOrderStatus;
            }
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Can the user perform the requested action against this type of object.
        /// </summary>
        /// <returns>
        /// <c>True</c> if the action is allowed.
        /// </returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException branches in the factories
            // below are not taken.
            return true;
        }

        #endregion Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Private, so callers must go through a GetInfoList factory and the data portal to get a
        /// populated list.
        /// </summary>
        private WorkOrderInfoList()
        { /* require use of factory method */ }

        /// <summary>
        /// Factory method. Loads a <see cref="WorkOrderInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="WorkOrderInfoList"/> collection.</returns>
        public static WorkOrderInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfoList"));

            // The boxed int selects DataPortal_Fetch(int), which filters Maint.WorkOrderGet by
            // asset ID only.
            return DataPortal.Fetch<WorkOrderInfoList>(assetID);
        }

        /// <summary>
        /// With no arguments both flags are false. The pair travels positionally as
        /// DoubleCriteria&lt;bool, bool&gt;: Value1 is regenerateBarcode and Value2 is
        /// isbarcodeGeneration.
        /// </summary>
        public static WorkOrderInfoList GetInfoList(bool regenerateBarcode = false, bool isbarcodeGeneration = false)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfoList"));

            return DataPortal.Fetch<WorkOrderInfoList>(new DoubleCriteria<bool, bool>(regenerateBarcode, isbarcodeGeneration));
        }

        public static WorkOrderInfoList GetInfoList(string assetDepartment, WorkOrderStatus workOrderStatus)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfoList"));

            // The enum is turned into its member name here, so AssetDepartmentCriteria only ever
            // holds strings.
            return DataPortal.Fetch<WorkOrderInfoList>(new AssetDepartmentCriteria(assetDepartment, workOrderStatus.ToString()));
        }

        public static WorkOrderInfoList GetInfoList(int? maintShopID, string assetNumber, string license)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderInfoList"));
            // This path alone reaches Maint.WorkOrderForAddRepairGet. The other three fetches all
            // call Maint.WorkOrderGet.
            return DataPortal.Fetch<WorkOrderInfoList>(new Criteria(maintShopID, assetNumber, license));
        }
        /// <summary>
        /// Load a <see cref="WorkOrderInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // temporarily allow modifications
            RaiseListChangedEvents = false;
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the flag is cleared before
            // loading. With RaiseListChangedEvents off, bound views get no notification for each
            // added row.
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    // Maint.WorkOrderGet is shared by three overloads, and each sends a different
                    // parameter set. This one sends only the asset ID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Rows are added in the order the reader returns them. A result with no
                        // rows leaves the list empty rather than raising an error.
                        while (dr.Read())
                        {
                            Add(new WorkOrderInfo(dr, false));
                        }
                    }
                }
            }

            // restore the read only state and events
            IsReadOnly = true;
            // Events are switched back on only after IsReadOnly is restored, so listeners first
            // see the list in its final read-only state.
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // temporarily allow modifications
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderForAddRepairGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_MainShopID", criteria.MaintShopID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    cmd.Parameters.Add(cm.CreateParameter("@p_License", criteria.License));

                    // The same load loop as the other overloads, but fed by the add-repair lookup
                    // procedure.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            var ret = new WorkOrderInfo(dr, false);
                            Add(ret);
                        }
                    }
                }
            }

            // restore the read only state and events
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(DoubleCriteria<bool, bool> criteria)
        {
            // temporarily allow modifications
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    // Value1 and Value2 map to the two barcode flags in the order
                    // GetInfoList(bool, bool) packed them. Swapping them there would swap the
                    // procedure parameters here.
                    cmd.Parameters.Add(cm.CreateParameter("@p_RegenerateBarcode", criteria.Value1));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsBarcodeGeneration", criteria.Value2));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            var ret = new WorkOrderInfo(dr, false);
                            Add(ret);
                        }
                    }
                }
            }

            // restore the read only state and events
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AssetDepartmentCriteria assetDepartmentCriteria)
        {
            // temporarily allow modifications
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    // Department and status are both sent as strings. The status is the enum name
                    // produced in the factory.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetDepartment", assetDepartmentCriteria.AssetDepartment));
                    cmd.Parameters.Add(cm.CreateParameter("@p_WorkOrderStatus", assetDepartmentCriteria.WorkOrderStatus));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new WorkOrderInfo(dr, false));
                        }
                    }
                }
            }

            // restore the read only state and events
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
