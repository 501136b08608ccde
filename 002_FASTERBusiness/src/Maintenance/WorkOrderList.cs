/*
 * Loads lists of maintenance work orders through the CSLA data portal and saves them back. The
 * static factory methods build a criteria object and pass it to `DataPortal.Fetch`, which runs the
 * `DataPortal_Fetch` overload whose parameter type matches that object. Both fetches call the
 * stored procedure "Maint.WorkOrderGet". One passes a department and a status, then keeps only
 * rows for the chosen asset IDs; the other passes two barcode flags. Each fetch turns off
 * list-change events while it adds `WorkOrder` children and turns them back on at the end.
 */
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class WorkOrderList : BusinessListBase<WorkOrderList, WorkOrder>
    {
        /// <summary>
        /// Because this criteria type is private, only `GetWorkOrderList` can create it, and its
        /// type routes the fetch to the department overload.
        /// </summary>
        [Serializable]
        private class AssetDepartmentCriteria
        {
            private readonly string _assetDepartment;
            private readonly string _workOrderStatus;
            private readonly List<int> _selectedAssetList;
            public string AssetDepartment
            {
                get { return _assetDepartment; }
            }
            public string WorkOrderStatus
            {
                get { return _workOrderStatus; }
            }
            public List<int> SelectedAssetList
            {
                get { return _selectedAssetList; }
            }
            public AssetDepartmentCriteria(string assetDepartment, string workOrderStatus, List<int> selectedAssetList)
            {
                _assetDepartment = assetDepartment;
                _workOrderStatus = workOrderStatus;
                _selectedAssetList = selectedAssetList;
            }
        }
        private WorkOrderList()
        {
            /* require use of factory method */
        }

        public static WorkOrderList NewWorkOrderList()
        {
            // `DataPortal_Create` is empty and marked `RunLocal`, so this returns an empty list
            // built on the client.
            return DataPortal.Create<WorkOrderList>();
        }
        public static WorkOrderList GetWorkOrderList(
            string assetDepartment,
            WorkOrderStatus workOrderStatus, 
            List<int> selectedAssetList)
        {
            // The status enum goes into the criteria as its member name, so the stored procedure
            // receives a string rather than a number.
            var criteria = new AssetDepartmentCriteria(
                assetDepartment,
                workOrderStatus.ToString(),
                selectedAssetList);
            return DataPortal.Fetch<WorkOrderList>(criteria);
        }

        public static WorkOrderList GetList(bool regenerateBarcode, bool isbarcodeGeneration)
        {
            // The order of the values matters: `Value1` becomes `@p_RegenerateBarcode` and
            // `Value2` becomes `@p_IsBarcodeGeneration`.
            return DataPortal.Fetch<WorkOrderList>
                (new DoubleCriteria<bool, bool>(regenerateBarcode, isbarcodeGeneration));
        }

        #region Data Access
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        /// <summary>
        /// Every child insert, update and delete done by `Child_Update` runs inside one
        /// `TransactionScope`, so a failure rolls back the whole save.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(AssetDepartmentCriteria assetDepartmentCriteria)
        {
            // Events are suppressed so that bound controls are not told about each `Add` during
            // the load.
            RaiseListChangedEvents = false;
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(
                        connectionManager.CreateParameter(
                            "@p_AssetDepartment",
                            assetDepartmentCriteria.AssetDepartment));
                    command.Parameters.Add(
                        connectionManager.CreateParameter(
                            "@p_WorkOrderStatus",
                            assetDepartmentCriteria.WorkOrderStatus));

                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // The whole result set is buffered in memory so that it can be filtered by
                        // asset after the query.
                        var dataTable = new DataTable("WorkOrderListDatatable");
                        dataTable.Load(reader);
                        // The filter keeps only rows whose AssetID is in the selected list. For
                        // example, with selected [3, 7] and rows for assets 3, 5 and 7, only the
                        // rows for assets 3 and 7 remain.
                        var selectedRows = dataTable.AsEnumerable().Where(row => assetDepartmentCriteria.SelectedAssetList.Contains(row.Field<int>("AssetID"))).ToList();
                        // `CopyToDataTable` throws on an empty sequence, so this check skips it
                        // when nothing matches and the list stays empty.
                        if (selectedRows.Count > 0)
                        {
                            // The filtered rows are wrapped in a `NullableDataReader` again, so
                            // `WorkOrder` reads them through the same reader type as the other
                            // fetch uses.
                            using (var dataTableReader = new NullableDataReader(
                                selectedRows.CopyToDataTable().CreateDataReader()))
                            {
                                while (dataTableReader.Read())
                                {
                                    Add(new WorkOrder(dataTableReader, true));
                                }
                            }
                        }
                    }
                }
            }
            // Events are turned back on only after every row has been added.
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(DoubleCriteria<bool, bool> criteria)
        {
            RaiseListChangedEvents = false;
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    command.Parameters.Add(
                        connectionManager.CreateParameter(
                            "@p_RegenerateBarcode",
                            criteria.Value1));
                    command.Parameters.Add(
                        connectionManager.CreateParameter(
                            "@p_IsBarcodeGeneration",
                            criteria.Value2));

                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Each result row becomes one `WorkOrder` child, with no filtering on the
                        // client.
                        while (reader.Read())
                        {
                            var item = new WorkOrder(reader, true);
                            Add(item);
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
