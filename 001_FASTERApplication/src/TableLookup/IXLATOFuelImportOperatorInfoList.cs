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
	/// IXLATOFuelImportOperatorInfoList (read only list).<br />
	/// This is a generated base class of <see cref="IXLATOFuelImportOperatorInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IXLATOFuelImportOperatorInfo"/> objects.
	/// </remarks>
    [Serializable]
    public class IXLATOFuelImportOperatorInfoList : ReadOnlyListBase<IXLATOFuelImportOperatorInfoList, IXLATOFuelImportOperatorInfo>
	{
		#region Constructor

		private IXLATOFuelImportOperatorInfoList()
		{ /* Require use of factory methods */ }

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="IXLATOFuelImportOperatorInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="IXLATOFuelImportOperatorInfoList"/> collection.</returns>
		public static IXLATOFuelImportOperatorInfoList GetInfoList()
		{
		  // Unlike the data-type-operator list, this one bypasses DataPortalCache and queries the
		  // database on every call.
		  return DataPortal.Fetch<IXLATOFuelImportOperatorInfoList>();
        }

		#endregion

		#region Data Access

		/// <summary>
		/// Load factory data.
		/// </summary>
		/// 
		private void DataPortal_Fetch()
		{
			// Events stay off while rows are added one by one, then are restored at the end.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        // The procedure is called with no parameter and must return every operator.
        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportOperatorGet"))
        {
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
						while (dr.Read())
						{
							Add(new IXLATOFuelImportOperatorInfo(dr));
						}
					}
        }
      }
			// The list is locked against edits once filled.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
