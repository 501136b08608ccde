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
	/// IXLATOFuelImportDataTypeOperatorInfoList (read only list).<br />
	/// This is a generated base class of <see cref="IXLATOFuelImportDataTypeOperatorInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class contains <see cref="IXLATOFuelImportDataTypeOperatorInfo"/> objects.
	/// </remarks>
    [Serializable]
    public class IXLATOFuelImportDataTypeOperatorInfoList : ReadOnlyListBase<IXLATOFuelImportDataTypeOperatorInfoList, IXLATOFuelImportDataTypeOperatorInfo>
	{
		#region Constructor

		private IXLATOFuelImportDataTypeOperatorInfoList()
		{ /* Require use of factory methods */ }

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="IXLATOFuelImportDataTypeOperatorInfoList"/> collection.
		/// </summary>
		/// <param name="FuelImportDataTypeID">The FuelImportDataTypeID parameter of the IXLATOFuelImportDataTypeOperatorInfoList to fetch.</param>
		/// <returns>A reference to the fetched <see cref="IXLATOFuelImportDataTypeOperatorInfoList"/> collection.</returns>
		public static IXLATOFuelImportDataTypeOperatorInfoList GetInfoList(int FuelImportDataTypeID)
		{
            // The cache is keyed by type and by FuelImportDataTypeID, so each data type's
            // operators are cached separately. For example, ID 3 and ID 4 give two separate cached
            // lists.
            return DataPortalCache.DataPortalFetch<IXLATOFuelImportDataTypeOperatorInfoList, int>(FuelImportDataTypeID);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Load factory data.
		/// </summary>
		/// <param name="criteria">The fetch criteria.</param>
		/// 
		private void DataPortal_Fetch(int criteria)
		{
			// Events are suspended and read-only is lifted so that Add works during the fill. Both
			// are restored at the end.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportDataTypeOperatorGet"))
				{
				  // Filters by the parent data type. A type with no operators gives an empty list.
				  cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportDataTypeID", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
				  {
            while (dr.Read())
						{
							Add(new IXLATOFuelImportDataTypeOperatorInfo(dr));
						}
					}
    		}
			}
			// This line and the next are skipped if the query throws, but the list is then never
			// returned.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
    }
}
