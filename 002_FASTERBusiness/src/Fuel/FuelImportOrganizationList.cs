/*
 * Holds the organization codes of one fuel import configuration as an editable Csla list of
 * FuelImportOrganization children. GetList loads every row for a configuration ID, each through
 * the child's reader constructor. InsertFuelImportOrganization and RemoveOrganizationItem change
 * the list in memory. Saving the list runs Child_Update, which hands each child to its own save
 * method.
 */
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System;
using System.Data;
using System.Linq;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class FuelImportOrganizationList : BusinessListBase<FuelImportOrganizationList, FuelImportOrganization>
    {
        #region Construction
        private FuelImportOrganizationList() { /* Force use of factory methods */ }
        #endregion

        #region Factory Methods
        public static FuelImportOrganizationList GetList(int fuelImportConfigurationID)
        {
            return DataPortal.Fetch<FuelImportOrganizationList>(fuelImportConfigurationID);
        }

        protected void DataPortal_Fetch(int fuelImportConfigurationID)
        {
            // List change events are turned off while rows are added, so bound controls are not
            // notified once per row; they are turned back on after loading.
            RaiseListChangedEvents = false;
            using (var manager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Faster.FuelImportOrganizationGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_FuelImportConfigurationID", fuelImportConfigurationID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr);
                    }
                }
            }
            RaiseListChangedEvents = true;
        }
        #endregion 

        #region Update Methods
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The manager is held open around Child_Update, so the child saves run while it is
            // held and inside one TransactionScope.
            using (ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update();
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // Each row becomes a child marked old; an empty result leaves the list empty.
            while (rdr.Read())
            {
                Add(new FuelImportOrganization(rdr));
            }
        }
        #endregion

        #region Common Methods
        /// <summary>
        /// Duplicate pairs throw. For example, with (5, "ABC") in the list, adding (5, "ABC")
        /// throws, while (5, "abc") is added because the string comparison is case-sensitive. A
        /// broken rule, such as a four-character code, does not stop the add.
        /// </summary>
        public void InsertFuelImportOrganization(int fuelImportConfigurationID, string organization)
        {
            var fuelImportOrganizationItem = FuelImportOrganization.NewFuelImportOrganization();
            fuelImportOrganizationItem.FuelImportConfigurationID = fuelImportConfigurationID;
            fuelImportOrganizationItem.Organization = organization;
            if (!Exists(fuelImportOrganizationItem))
            {
                Add(fuelImportOrganizationItem);
            }
            else
            {
                throw new Exception(string.Format(StringResources.EntityExist, "FuelImportOrganization"));
            }
        }

        /// <summary>
        /// Checks to see if the passed FuelImportOrganization exists in the current FuelImportOrganizationList
        /// </summary>
        /// <param name="fuelImportOrganizationItem"></param>
        /// <returns></returns>
        public bool Exists(FuelImportOrganization fuelImportOrganizationItem)
        {
            foreach (FuelImportOrganization fuelImportOrganization in this)
            {
                if (fuelImportOrganizationItem.FuelImportConfigurationID == fuelImportOrganization.FuelImportConfigurationID
                    && fuelImportOrganizationItem.Organization == fuelImportOrganization.Organization)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the organization item from the list based on the provided organization.
        /// </summary>
        /// <param name="organization"></param>
        public void RemoveOrganizationItem(string organization)
        {
            // Matches on organization alone and takes the first hit. An item loaded from the
            // database that is removed goes to Csla's deleted list, so the next save deletes its
            // row.
            var existingItem = this.Items.FirstOrDefault(i => i.Organization == organization);

            // An organization not in the list throws instead of being ignored.
            if (existingItem == default(FuelImportOrganization))
            {
                throw new Exception(string.Format(StringResources.EntityNotExist, "FuelImportOrganization"));
            }

            Remove(existingItem);
        }
        #endregion
    }
}
