/*
 * Loads the barcode work orders as an editable list and reports how many there are. GetList
 * fetches through the data portal, which runs DataPortal_Fetch to turn each row of
 * Maint.BarcodeWorkOrderGet into a BarcodeWorkOrder. NewWorkOrderList creates an empty list
 * locally. GetWorkOrderCount runs a separate scalar command and returns its result.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class BarcodeWorkOrderList : Csla.BusinessListBase<BarcodeWorkOrderList, BarcodeWorkOrder>
    {
        #region Factory Methods
        #region Initialization
        private BarcodeWorkOrderList()
        {
        }
        #endregion
        #region Factory Methods
        public static BarcodeWorkOrderList NewWorkOrderList()
        {
            return DataPortal.Create<BarcodeWorkOrderList>();
        }

        public static BarcodeWorkOrderList GetList()
        {
            return DataPortal.Fetch<BarcodeWorkOrderList>();
        }

        /// <summary>
        /// [RunLocal] keeps creation on the calling side with no database call, so a new list is
        /// simply empty.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        #endregion
        #region Data Access
        protected override void DataPortal_Update()
        {
            // Saving the list hands the work to Child_Update, which saves the list's items through
            // their own child data access.
            Child_Update();
        }

        private void DataPortal_Fetch()
        {
            // List-changed events are off while rows are added, so bound consumers get no
            // notification per row. They are turned back on once the reader is finished.
            RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.BarcodeWorkOrderGet"))
                {
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            BarcodeWorkOrder barcodeWorkOrderMessage = new BarcodeWorkOrder(rdr);
                            Add(barcodeWorkOrderMessage);
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }

        [Serializable]
        private class BarcodeWorkOrderCountCommand : CommandBase<BarcodeWorkOrderCountCommand>
        {
            private int _workOrderCount;

            public int WorkOrderCount { get => _workOrderCount; }

            public BarcodeWorkOrderCountCommand()
            {

            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "[maint].[BarcodeWorkOrderCountGet]"))
                    {
                        var result = cmd.ExecuteScalar();
                        // With no result row the count stays at its default of 0. Otherwise the
                        // scalar is cast directly to int.
                        if (result != null)
                            _workOrderCount = (int)result;
                    }
                }
            }
        }

        public static int GetWorkOrderCount()
        {
            return DataPortal.Execute(new BarcodeWorkOrderCountCommand()).WorkOrderCount;
        }
        #endregion
        #endregion
    }
}
