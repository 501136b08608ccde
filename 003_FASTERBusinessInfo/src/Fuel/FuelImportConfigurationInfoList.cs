/*
 * Loads a read-only list of fuel import configurations, either all of them or those of one vendor.
 * Both GetInfoList overloads go through the data portal to the matching DataPortal_Fetch. Each
 * fetch calls "faster.FuelImportConfigurationGet" and builds one FuelImportConfigurationInfo per
 * returned row with its reader constructor. The list is writable, with notifications off, only
 * while rows are being added.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// Summary description for FuelImportConfigurationInfoList.
	/// </summary>
	[Serializable]
	public class FuelImportConfigurationInfoList : ReadOnlyListBase<FuelImportConfigurationInfoList, FuelImportConfigurationInfo>
	{

		private FuelImportConfigurationInfoList()
		{
		}

		/// <summary>
		/// Can the business object be created?
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Gets the information list.
		/// </summary>
		public static FuelImportConfigurationInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportConfigurationInfoList"));

			// With no criteria, the data portal calls the parameterless DataPortal_Fetch.
			return DataPortal.Fetch<FuelImportConfigurationInfoList>();
		}
        public static FuelImportConfigurationInfoList GetInfoList(int vendorID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportConfigurationInfoList"));

            return DataPortal.Fetch<FuelImportConfigurationInfoList>(vendorID);
        }
        /// <summary>
        /// Calls the procedure with no parameters at all, so the rows returned depend entirely on
        /// the procedure's handling of that case.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            // The read-only flag is lifted so that Add is allowed during the load, then restored
            // at the end.
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelImportConfigurationInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Selected by GetInfoList(int). Here the int is a vendor id, not a configuration id.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationGet"))
                {
                    // Only the vendor parameter is sent, leaving the configuration id parameter
                    // out.
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelImportConfigurationInfo(dr));
                        }
                    }
                }
            }

            // An exception during the query skips these lines, so restoring read-only status and
            // notifications happens only after a successful load.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
	}
}
