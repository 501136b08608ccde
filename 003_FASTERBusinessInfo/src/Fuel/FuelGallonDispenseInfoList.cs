/*
 * Loads a read-only list of fuel-gallons-dispensed rows for one vendor fuel site. GetInfoList
 * hands the site id to DataPortal.Fetch, which runs DataPortal_Fetch(int). That method calls the
 * stored procedure "Inventory.FuelGallonDispensedGet" and wraps each returned row in a
 * FuelGallonDispenseInfo. The list is writable, with change notifications off, only while the rows
 * are being added.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// Summary description for FuelGallonDispenseInfoList.
	/// </summary>
	[Serializable]
	public class FuelGallonDispenseInfoList : ReadOnlyListBase<FuelGallonDispenseInfoList, FuelGallonDispenseInfo>
	{

		/// <summary>
		/// Private so that instances come only from the data portal, through GetInfoList.
		/// </summary>
		private FuelGallonDispenseInfoList()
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
		public static FuelGallonDispenseInfoList GetInfoList(int vendorFuelSiteID)
		{
			// CanGetObject returns true, so as written this check passes and the SecurityException
			// is not thrown.
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelGallonDispenseInfoList"));

			return DataPortal.Fetch<FuelGallonDispenseInfoList>(vendorFuelSiteID);
		}
        protected void DataPortal_Fetch(int criteria)
        {
            // Add is refused while a ReadOnlyListBase is read-only, so the flag is lifted for the
            // load. Turning off notifications keeps each Add from raising its own ListChanged
            // event.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.FuelGallonDispensedGet"))
                {
                    // The cast assumes the current principal carries a ZENNOTIAIdentity; any other
                    // identity type makes the cast throw before the query runs.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)(Csla.ApplicationContext.User.Identity);
                    // The user id parameter is added only when an identity was obtained from the
                    // cast above.
                    if (identity != null)
                        cmd.Parameters.Add(cm.CreateParameter("@p_UserID", identity.UserId));

                    // A site id of 0 sends no site parameter at all, so the procedure runs with
                    // its own handling of that missing filter.
                    if (criteria != 0)
                        cmd.Parameters.Add(cm.CreateParameter("@p_VendorFuelSiteID", criteria));
                   
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row read becomes one list item, built from the reader
                            // positioned on that row.
                            this.Add(new FuelGallonDispenseInfo(dr));
                        }
                    }
                }
            }

            // Read-only status and notifications come back only after a successful load. An
            // exception from the query skips both lines.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
	}
}
