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
	/// IXLATOIgnitionStatusInfoList (read only list).<br />
	/// This is a generated base class of <see cref="IXLATOIgnitionStatusInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IXLATOIgnitionStatusInfo"/> objects.
	/// </remarks>
    [Serializable]
    public class IXLATOIgnitionStatusInfoList : ReadOnlyListBase<IXLATOIgnitionStatusInfoList, IXLATOIgnitionStatusInfo>
	{
		#region Constructor
		private IXLATOIgnitionStatusInfoList()
		{ /* Require use of factory methods */ }
		#endregion

		#region Factory Methods
		/// <summary>
		/// Called to check if the list may be retrieved; if not
		/// a SecurityException is thrown.
		/// </summary>
		public static bool CanGetObject()
		{
			// This always returns true, so the permission check in GetInfoList always passes.
			return true;
		}


        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOIgnitionStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOIgnitionStatusInfoList"/> collection.</returns>
		public static IXLATOIgnitionStatusInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOIgnitionStatusInfoList"));
            // Not cached, so each call queries the database.
            return DataPortal.Fetch<IXLATOIgnitionStatusInfoList>();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Load factory data.
		/// </summary>
		/// 
		private void DataPortal_Fetch()
		{
			// Add needs read-only lifted. Events are held off so that binding refreshes once
			// instead of per row.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The procedure is called with no parameter and must return every ignition status.
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOIgnitionStatusGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
						while (dr.Read())
						{
							Add(new IXLATOIgnitionStatusInfo(dr));
						}
					}
        }
      }
			// The list is locked again after loading.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
