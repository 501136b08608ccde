/*
 * Loads the organizations of one fuel import configuration as a child list through the data
 * portal's child path. GetInfoList calls FetchChild, which runs Child_Fetch in the current
 * process. Child_Fetch executes Faster.FuelImportOrganizationGet and hands the reader to Fetch,
 * which adds one FuelImportOrganizationInfo per row. No permission check runs on this path.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelImportOrganizationInfoList : ReadOnlyListBase<FuelImportOrganizationInfoList, FuelImportOrganizationInfo>
    {
        #region Constructors

        private FuelImportOrganizationInfoList()
        { }

        #endregion Constructors

        #region Factory Methods

        public static FuelImportOrganizationInfoList GetInfoList(int fuelImportConfigurationID)
        {
            // FetchChild runs in the current process and marks the result as a child object.
            return DataPortal.FetchChild<FuelImportOrganizationInfoList>(fuelImportConfigurationID);
        }

        protected void Child_Fetch(int criteria)
        {
            // Change notifications are paused while rows are added and turned back on afterwards.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Faster.FuelImportOrganizationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportConfigurationID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        Fetch(dr);
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Expects a reader positioned before the first row. It lifts the read-only lock so that
        /// Add works. An empty result leaves the list empty.
        /// </summary>
        protected void Fetch(SafeDataReader rdr)
        {
            IsReadOnly = false;
            while (rdr.Read())
            {
                Add(new FuelImportOrganizationInfo(rdr));
            }
        }

        #endregion Factory Methods
    }
}
