/*
 * Holds FuelImportValidation child items loaded through the faster.FuelImportValidationGet
 * procedure, either for a whole configuration or for one field within a configuration. Each row
 * read becomes a child item marked as existing and unchanged. Removing an item by ID and then
 * calling Save deletes it through the item's Child_DeleteSelf inside one transaction scope. The
 * delete-for-field command in FuelImportValidation uses this Get, remove, Save sequence.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class FuelImportValidationList : BusinessListBase<FuelImportValidationList, FuelImportValidation>
    {
        #region " Constructors "
        private FuelImportValidationList()
        {
            //* Require use of factory methods 
        }
        #endregion

        #region " Factory Methods "
        public static FuelImportValidationList NewFuelImportValidationList()
        {
            
            return DataPortal.Create<FuelImportValidationList>();
        }

        /// <summary>
        /// Sends only the configuration ID, so every validation of that configuration is returned.
        /// </summary>
        public static FuelImportValidationList GetList(int fuelImportConfigurationID)
        {
            return DataPortal.Fetch<FuelImportValidationList>(fuelImportConfigurationID);
        }

        /// <summary>
        /// Get all data filter by fuel import field ID and fuel import config ID
        /// </summary>
        /// <param name="fuelImportFieldID"></param>
        /// <param name="fuelImportConfigurationID"></param>
        /// <returns></returns>
        public static FuelImportValidationList Get(int fuelImportFieldID, int fuelImportConfigurationID)
        {
            // The Criteria constructor takes the field ID first, then the configuration ID.
            return DataPortal.Fetch<FuelImportValidationList>(new Criteria(fuelImportFieldID, fuelImportConfigurationID));
        }

        #endregion

        #region " Data Access & Update"
        /// <summary>
        /// Runs the base Child_Update inside a TransactionScope, which sends each removed item's
        /// delete and each changed item's save through the child data portal.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            base.Child_Update();
        }
        #endregion


        #region Criteria

        [Serializable()]
        private class Criteria
        {
            private int _fuelImportFieldID;
            private int _fuelImportConfigurationID;



            public int FuelImportFieldID
            {
                get { return _fuelImportFieldID; }
            }

            public int FuelImportConfigurationID
            {
                get { return _fuelImportConfigurationID; }
            }

            public Criteria(int fuelImportFieldID, int fuelImportConfigurationID)
            {
                _fuelImportConfigurationID = fuelImportConfigurationID;
                _fuelImportFieldID = fuelImportFieldID;

            }
        }
        #endregion

        #region " Data Access - Retrieve "
        /// <summary>
        /// Retrieve all data from the database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are switched off while rows are added, so binding sees one
            // finished list rather than an event per row; they are switched back on after the
            // reader is closed.
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
            {
                //*** Setup parameters
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // NewFuelImportValidation(dr) builds the item from the current row as an
                        // existing child.
                        Add(FuelImportValidation.NewFuelImportValidation(dr));
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Retrieve all data from the database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportValidationGet"))
            {
                //*** Setup parameters
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportFieldID", criteria.FuelImportFieldID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    while (dr.Read())
                    {
                        // Each row for the field and configuration pair becomes one existing child
                        // item.
                        Add(FuelImportValidation.NewFuelImportValidation(dr));
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region " Utility methods "

        /// <summary>
        /// Looks the item up by ID and throws a plain Exception with EntityNotExist when none
        /// matches; Remove moves the item to the deleted list, so the next Save deletes it.
        /// </summary>
        public void RemoveFuelImportValidationItem(int fuelImportValidationID)
        {
            FuelImportValidation fuelImportValidationItem = GetFuelImportValidationItem(fuelImportValidationID);
            if (object.Equals(fuelImportValidationItem, null))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist, "FuelImportValidation"));
            }
            Remove(fuelImportValidationItem);
        }

        /// <summary>
        /// Linear search returning the first item with the ID, or null when none matches.
        /// </summary>
        private FuelImportValidation GetFuelImportValidationItem(int fuelImportValidationID)
        {
            foreach (FuelImportValidation fuelImportValidationItem in this)
            {
                if (fuelImportValidationItem.FuelImportValidationID.Equals(fuelImportValidationID))
                {
                    return fuelImportValidationItem;
                }
            }
            return null;
        }
        #endregion
    }
}
