/*
 * Holds the validation rules of one fuel import configuration as a CSLA child list. GetList runs
 * one get procedure call filtered by configuration id and turns each returned row into a child
 * item through the item's reader factory. Saving the list hands the items to CSLA's child update.
 * Items can be removed by key, and removal throws when no item has that key.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class FuelImportRecordValidationList : BusinessListBase<FuelImportRecordValidationList, FuelImportRecordValidation>
    {
        #region Constructors

        /// <summary>
        /// Marked as a child, so the list is expected to be saved as part of its parent.
        /// </summary>
        private FuelImportRecordValidationList() { MarkAsChild(); }

        #endregion

        #region Factory Methods

        public static FuelImportRecordValidationList NewFuelImportRecordValidationList()
        {
            return DataPortal.Create<FuelImportRecordValidationList>();
        }

        public static FuelImportRecordValidationList GetList(int fuelImportConfigurationID)
        {
            Logger.Info("FuelImportRecordValidationList GetList");
            return DataPortal.Fetch<FuelImportRecordValidationList>(fuelImportConfigurationID);
        }

        #endregion
        #region Data Portal

        /// <summary>
        /// RunLocal creates the empty list on the client without any database call.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // CSLA's Child_Update pushes the list's items through the child data portal, which
            // reaches each item's Child_Update.
            Child_Update();
        }

        #endregion
        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Suppresses a ListChanged event for every Add while rows are loaded; the events are
            // turned back on after the reader closes.
            RaiseListChangedEvents = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FuelImportRecordValidationGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_FuelImportConfigurationID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(FuelImportRecordValidation.NewFuelImportRecordValidation(dr));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Throws when no item has the key; otherwise Remove takes the item out through CSLA's list
        /// removal.
        /// </summary>
        public void RemoveFuelImportRecordValidationItem(int FuelImportRecordValidationID)
        {
            FuelImportRecordValidation dest = GetFuelImportRecordValidationItem(FuelImportRecordValidationID);

            if (object.Equals(dest, null))
                throw new Exception(string.Format(StringResources.EntityNotExist, "FuelImportRecordValidation"));

            Remove(dest);
        }

        /// <summary>
        /// Linear search that returns the first item with a matching key, or null when none
        /// matches.
        /// </summary>
        private FuelImportRecordValidation GetFuelImportRecordValidationItem(int FuelImportRecordValidationID)
        {
            foreach (FuelImportRecordValidation fuelImportRecordValidation in this)
            {
                if (fuelImportRecordValidation.FuelImportRecordValidationID.Equals(FuelImportRecordValidationID))
                {
                    return fuelImportRecordValidation;
                }
            }
            return null;
        }

        #endregion
    }

}
