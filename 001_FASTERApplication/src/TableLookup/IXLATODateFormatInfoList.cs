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
	/// IXLATODateFormatInfoList (read only list).<br />
	/// This is a generated base class of <see cref="IXLATODateFormatInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IXLATODateFormatInfo"/> objects.
	/// </remarks>
    [Serializable]
    public class IXLATODateFormatInfoList : ReadOnlyListBase<IXLATODateFormatInfoList, IXLATODateFormatInfo>
	{
		#region Constructor
		
		private IXLATODateFormatInfoList()
		{ /* Require use of factory methods */ }
		
		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="IXLATODateFormatInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="IXLATODateFormatInfoList"/> collection.</returns>
		public static IXLATODateFormatInfoList GetInfoList()
		{
		  // This is fetched without DataPortalCache, so each call runs the procedure again.
		  return DataPortal.Fetch<IXLATODateFormatInfoList>();
    }

		#endregion

		#region Data Access

		/// <summary>
		/// Load factory data.
		/// </summary>
		/// 
		private void DataPortal_Fetch()
		{
			// Change events and the read-only flag are relaxed only while the rows are loaded.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The procedure takes no parameters, and every row it returns is added.
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATODateFormatGet"))
        {
          using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
          {
						while (dr.Read())
						{
							Add(new IXLATODateFormatInfo(dr));
						}
					}
        }
      }
			// Restored after loading so callers get a read-only list.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
