using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// IXLATOCustomerAppointmentStatusInfoList (read only list).<br />
	/// This is a generated base class of <see cref="IXLATOCustomerAppointmentStatusInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IXLATOCustomerAppointmentStatusInfo"/> objects.<br />
	/// </remarks>
  [Serializable]
  public class IXLATOCustomerAppointmentStatusInfoList : ReadOnlyListBase<IXLATOCustomerAppointmentStatusInfoList, IXLATOCustomerAppointmentStatusInfo>
	{
		#region Constructor
		
		private IXLATOCustomerAppointmentStatusInfoList()
		{ /* Require use of factory methods */ }
		
		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="IXLATOCustomerAppointmentStatusInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="IXLATOCustomerAppointmentStatusInfoList"/> collection.</returns>
		public static IXLATOCustomerAppointmentStatusInfoList GetInfoList()
		{
            // The list comes from DataPortalCache, so it may be shared between callers. Entries
            // must therefore be treated as immutable.
            return DataPortalCache.DataPortalFetch<IXLATOCustomerAppointmentStatusInfoList>();
        }


		#endregion

		#region Data Access

		/// <summary>
		/// Load factory data.
		/// </summary>
		/// 
		private void DataPortal_Fetch()
		{
			// Notifications are suspended and read-only is lifted so that Add works during the
			// load. Both are restored after the reader is done.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The procedure is called with no parameters and every row returned becomes an item. An
        // empty result gives an empty list, not an error.
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOCustomerAppointmentStatusGet"))
        {
          using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
          {
						while (dr.Read())
						{
							Add(new IXLATOCustomerAppointmentStatusInfo(dr));
						}
					}
        }
      }
			// Restoring read-only here keeps cached copies from being changed by callers.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
