/*
 * Holds the FuelMeter readings of one fuel transaction. The fetch turns each row returned by
 * Inventory.FuelMeterGet into an existing meter, Add appends new meters, and UpdateNewReading
 * stages new values on matching meters. As a child list, its items are saved through their parent
 * FuelTransaction, so new items go through Child_Insert and existing ones through Child_Update.
 */
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System.Security.Principal;
using System.Security;
using System;
using System.Data;

namespace FASTER.Business.Fuel
{
    [Serializable()]
	public class FuelMeterList : BusinessListBase<FuelMeterList, FuelMeter>
	{
        public static bool CanGetObject()
        {
            return true;
        }

        #region Factory Methods

        /// <summary>
        /// Marked as a child so that it is saved as part of its parent rather than on its own.
        /// </summary>
        private FuelMeterList()
        {
            /* Require use of factory methods */
            MarkAsChild();
        }

        internal static FuelMeterList NewFuelMeterList()
        {
            return DataPortal.CreateChild<FuelMeterList>();
        }

        internal static FuelMeterList GetFuelMeterList(int transactionID)
	    {
            Logger.Info("FuelMeterList GetFuelMeterList");

            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FuelMeterList"));

            return DataPortal.Fetch<FuelMeterList>(transactionID);
	    }


        #region Data Access

        /// <summary>
        /// List-change events are suppressed while rows are added and turned back on after the
        /// load.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            Logger.Info("FuelMeterList DataPortal_Fetch");

            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelMeterGet"))
                {
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_TransactionID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            // Each row becomes a FuelMeter already marked old, so later saves of
                            // these items go to Child_Update.
                            FuelMeter item = FuelMeter.NewFuelMeter(rdr);
                            this.Add(item);
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Updates every meter whose TransactionID and MeterTransactionID both match; if none
        /// match, nothing changes. Only the pending New values change, so a stored Reading of 1000
        /// staged with 1050 makes Child_Update save. Restaging 1000 with the same date leaves the
        /// meter unchanged.
        /// </summary>
        public void UpdateNewReading(int transactionID, int meterTransactionID, int reading, int assetMeterID, int offset, bool isValid, bool isOverride, int departmentID, DateTime transactionDate, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            foreach (FuelMeter fuelMeter in this)
            {
                if (transactionID.Equals(fuelMeter.TransactionID) && meterTransactionID == fuelMeter.MeterTransactionID)
                {
                    fuelMeter.NewReading = reading;
                    fuelMeter.MeterID = assetMeterID;
                    fuelMeter.IsValidFuelMeter = isValid;
                    fuelMeter.IsOverride = isOverride;
                    fuelMeter.NewTransactionDate = transactionDate;
                    fuelMeter.DepartmentID = departmentID;
                    fuelMeter.Offset = offset;
                    fuelMeter.ValidationOptionSelected = validationOptionSelected;
                    fuelMeter.MeterValidationErrorMsg = meterValidationErrorMsg;
                }
            }
        }

        /// <summary>
        /// Builds a new meter from the stored Reading and TransactionDate, which Child_Insert
        /// sends, and leaves MeterTransactionID at 0. The TransactionID set here is replaced with
        /// the parent's TransactionID when the meter is inserted.
        /// </summary>
        public void Add(int transactionID, int reading, int assetMeterID, int offset, bool isValid, bool isOverride, int departmentID, int meterSourceID, DateTime transactionDate, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            FuelMeter item = FuelMeter.NewFuelMeter();
            item.TransactionID = transactionID;
            item.Reading = reading;
            item.MeterID = assetMeterID;
            item.IsValidFuelMeter = isValid;
            item.IsOverride = isOverride;
            item.TransactionDate = transactionDate;
            item.DepartmentID = departmentID;
            item.Offset = offset;
            item.MeterSourceID = meterSourceID;
            item.ValidationOptionSelected = validationOptionSelected;
            item.MeterValidationErrorMsg = meterValidationErrorMsg;

            Add(item);
        }
        #endregion
	}
}
