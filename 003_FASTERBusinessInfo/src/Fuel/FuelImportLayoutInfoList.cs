/*
 * Loads a read-only list of fuel import layouts, either all of them or those of one configuration.
 * The GetInfoList overloads pass through the data portal to the matching DataPortal_Fetch. Each
 * fetch calls "faster.FuelImportLayoutGet" and builds one FuelImportLayoutInfo per row with its
 * reader constructor. Adding is allowed, and change notifications are off, only while the rows
 * load.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// Summary description for FuelImportLayoutInfoList.
	/// </summary>
	[Serializable]
	public class FuelImportLayoutInfoList : ReadOnlyListBase<FuelImportLayoutInfoList, FuelImportLayoutInfo>
	{

		private FuelImportLayoutInfoList()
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
		public static FuelImportLayoutInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutInfoList"));

			// With no criteria, the data portal selects the parameterless DataPortal_Fetch.
			return DataPortal.Fetch<FuelImportLayoutInfoList>();
		}

        /// <summary>
        /// Gets the information list.
        /// </summary>
        public static FuelImportLayoutInfoList GetInfoList(int fuelImportConfigurationID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportLayoutInfoList"));

            // The configuration id becomes the int criteria of DataPortal_Fetch(int).
            return DataPortal.Fetch<FuelImportLayoutInfoList>(fuelImportConfigurationID);
        }
        /// <summary>
        /// Calls the procedure with no parameters, so which rows come back is decided by the
        /// procedure alone.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            // Add is refused on a read-only list, so the flag is lifted until the rows are loaded.
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelImportLayoutInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Data Portal fetch
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportLayoutGet"))
                {
                    // Only the configuration id parameter is sent. The single-item class sends a
                    // layout id to the same procedure instead.
                    cmd.Parameters.Add(cm.CreateParameter("@p_FuelImportConfigurationID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new FuelImportLayoutInfo(dr));
                        }
                    }
                }
            }

            // These lines run only when the load succeeds, because an exception from the query
            // skips them.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
	}
}
