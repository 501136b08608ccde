/*
 * Holds the meters of one work order document as a child list. It is loaded by running the same
 * meter query per document and building one WorkOrderMeter from each row. UpdateNewReading edits
 * the pending reading and date of existing entries. Add appends a new entry that will be inserted
 * when the list is saved.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Business.Maintenance
{
    [Serializable()]
    public class WorkOrderMeterList : BusinessListBase<WorkOrderMeterList, WorkOrderMeter>
    {

        #region Authorization Rules
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Constructors & Factory Methods

        /// <summary>
        /// Marked as a child so it is saved as part of its parent's save.
        /// </summary>
        private WorkOrderMeterList()
        { /* require use of factory method */
            MarkAsChild();
        }

        internal static WorkOrderMeterList NewWorkOrderMeterList()
        {
            return DataPortal.CreateChild<WorkOrderMeterList>();
        }

        /// <summary>
        /// The permission check runs before the fetch.
        /// </summary>
        internal static WorkOrderMeterList GetWorkOrderMeterList(int documentID)
        {
            Logger.Info("WorkOrderMeterList GetWorkOrderMeterList");
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderMeterList"));

            return DataPortal.Fetch<WorkOrderMeterList>(documentID);

        }

        #endregion

        #region DataAccess


        private void DataPortal_Fetch(int criteria)
        {
            Logger.Info("WorkOrderMeterList DataPortal_Fetch");

            // List change events are suppressed while rows are added in bulk and turned back on
            // after the reader is done.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes an old object whose NewReading equals Reading.
                            WorkOrderMeter wo = WorkOrderMeter.NewWorkOrderMeter(rdr);
                            this.Add(wo);
                        }
                    }
                }

                this.RaiseListChangedEvents = true;
            }
        }


        /// <summary>
        /// Sets the pending values on every entry matching both the document and the transaction
        /// ID; with no match, nothing changes. A NewReading or date that differs from the stored
        /// one makes the next save run Child_Update.
        /// </summary>
        public void UpdateNewReading(int documentID, int meterTransactionID, int reading, int assetMeterID, int offset, bool isValid, bool isOverride, int departmentID, DateTime utcTransactionDate, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            foreach (WorkOrderMeter meter in this)
            {
                if (documentID.Equals(meter.DocumentID) &&
                    meterTransactionID == meter.MeterTransactionID)
                {
                    meter.NewReading = reading;
                    meter.AssetMeterID = assetMeterID;
                    meter.IsValidWorkOrderMeter = isValid;
                    meter.IsOverride = isOverride;
                    meter.NewTransactionDate = utcTransactionDate;
                    meter.DepartmentID = departmentID;
                    meter.ValidationOptionSelected = validationOptionSelected;
                    meter.MeterValidationErrorMsg = meterValidationErrorMsg;
                }
            }

        }

        /// <summary>
        /// Sets Reading rather than NewReading, because a new meter is saved by Child_Insert, which
        /// sends Reading. The date goes through the TransactionDate setter, which applies ToUtc.
        /// </summary>
        public void Add(int documentID, int reading, int assetMeterID, int offset, bool isValid, bool isOverride, int departmentID, int meterSourceID , DateTime utcTransactionDate, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            WorkOrderMeter woMeter = WorkOrderMeter.NewWorkOrderMeter();
            woMeter.DocumentID = documentID;
            woMeter.Reading = reading;
            woMeter.AssetMeterID = assetMeterID;
            woMeter.IsValidWorkOrderMeter = isValid;
            woMeter.IsOverride = isOverride;
            woMeter.TransactionDate = utcTransactionDate;
            woMeter.DepartmentID = departmentID;
            woMeter.MeterSourceID = meterSourceID;
            woMeter.ValidationOptionSelected = validationOptionSelected;
            woMeter.MeterValidationErrorMsg = meterValidationErrorMsg;
            this.Add(woMeter);    
        }

        #endregion
    }
}
